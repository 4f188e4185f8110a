/*
 * Splits Lisp-style text into expressions. Each GetNextExpression call parses one parenthesized
 * list, or bare text up to the end, from Position into an array of tokens. Nested lists are kept
 * as raw text that a new LispString can parse again. Tokens end at whitespace, parens and other
 * terminators, while double-quoted strings and backslash escapes are decoded. The static
 * EscapedString and EscapedSymbol methods do the reverse, adding backslashes so the parser reads
 * the text back as one token. Both directions use ASCII lookup tables that InitializeTerminators
 * fills once under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  public class LispString
  {
    /// <summary>
    /// Cleared once the input is used up, after which GetNextExpression returns null.
    /// </summary>
    public bool HaveInput { get; private set; }
    char[] Input { get; set; }
    /// <summary>
    /// Where the next parse starts. LispParse updates it through ref and sets it to -1 once it
    /// reaches the end of the text.
    /// </summary>
    int _Position;

    public int Position
    {
      get { return _Position; }
      private set { _Position = value; }
    }
    //
    // Translate input string into an array of chars,
    // clip off any leading whitespace characters (according to the .NET definition), and determine if the
    // remaining input text is empty.
    //
    public LispString(string input)
    {
      // Null input behaves like empty text and yields no expressions at all.
      if (input == null)
      {
        Input = new char[0];
        HaveInput = false;
      }
      else
      {
        Input = input.TrimStart().ToCharArray();
        HaveInput = Input.Length != 0;
      }
      Position = 0;
    }
    /// <summary>
    /// For "(a b) (c)" the first call returns {"a","b"} and leaves Position at 6, on the second '('
    /// after the space. The second call returns {"c"}, Position becomes -1 and HaveInput is
    /// cleared.
    /// </summary>
    public string[] GetNextExpression()
    {
      if (HaveInput)
      {
        string[] ret = LispParse(Input, Input.Length, ref _Position);

        //
        // Skip white spaces (according to the .NET definition) between expressions.  If the next
        // non-white space character is a semi-colon, this will be skipped as a comment.
        //
        while ((Position > 0) && (Position < Input.Length))
        {
          if (Char.IsWhiteSpace(Input[Position]))
            Position++;

          if ((Position >= Input.Length) || (Position < 0))
            HaveInput = false;
          else if (!Char.IsWhiteSpace(Input[Position]))
            break;
        }

        if (Position < 0)
          HaveInput = false;

        return ret;
      }
      else
        return null;
    }

    /// <summary>
    /// Starting from an opening paren, returns the length up to and including its matching close
    /// paren, so "(b c) d" from 0 gives 5. Escaped characters and quoted strings are stepped over
    /// so their parens are not counted. An unmatched paren gives the rest of the text.
    /// </summary>
    private static int MatchingParenLength(char[] str, int strpos, int len)
    {
      int ret = -1;
      bool fDone = false;
      int count = 0;
      int starting_pos = strpos;

      while (strpos < len && !fDone)
      {
        switch (str[strpos])
        {
          case '\\':
            {
              strpos += 2;
              break;
            }
          case '(':
            {
              count++;
              strpos++;
              break;
            }
          case ')':
            {
              count--;
              strpos++;
              if (count == 0)
              {
                fDone = true;
                ret = strpos;
              }
              break;
            }
          case '"':
            {
              strpos += QuotedLength(str, strpos, len);
              break;
            }
          default:
            {
              strpos += 1;
              break;
            }
        }
      }

      if (ret == -1)
        ret = len;

      return ret - starting_pos;
    }

    /// <summary>
    /// Length of a double-quoted string from strpos, both quotes included, skipping
    /// backslash-escaped characters: the six characters "a\"b" give 6. An unterminated string runs
    /// to len.
    /// </summary>
    private static int QuotedLength(char[] str, int strpos, int len)
    {
      int ret = -1;
      int starting_pos = strpos;

      if (str[strpos] == '"')
        strpos++;

      for (int index = strpos; (index < len) && (ret == -1); index++)
      {
        if (str[index] == '\\')
          index++;
        else if (str[index] == '"')
          ret = index + 1;
      }

      if (ret == -1)
        ret = len;

      return ret - starting_pos;
    }

    /// <summary>
    /// Lowest index at or after strpos holding any char of charset, or the array length if none
    /// occurs.
    /// </summary>
    private static int SkipToChar(char[] str, int strpos, char[] charset)
    {
      int curpos;
      int _retval = str.Length;
      foreach (char check in charset)
      {
        curpos = Array.FindIndex(str, strpos, x => x == check);
        if ((curpos != -1) && (curpos < _retval))
          _retval = curpos;
      }
      return _retval;
    }

    private static int RunLength(char[] str, int len, int strpos, bool[] terminators)
    {
      int start = strpos;

      while (strpos < len)
      {
        char ch = str[strpos];
        if ((ch < 128) && terminators[ch])
          break;
        strpos++;
      }
      return strpos - start;
    }

    /// <summary>
    /// Returns the tokens of one expression from firstchar, then sets firstchar just past it, or to
    /// -1 at the end of the text. The for loop's increment moves strpos past each handled
    /// character. Branches that read ahead therefore stop on the last character they used, and
    /// fMustBacktrack cancels the increment when a character must be read again.
    /// </summary>
    private static string[] LispParse(char[] str, int len, ref int firstchar)
    {
      List<string> ret = new List<string>();
      StringBuilder sb = new StringBuilder();
      char ch;
      bool fTerminate = false;
      bool fDone = false;
      int strpos;
      int paren_level = 0;
      bool fMustBacktrack = false;

      InitializeTerminators();
      strpos = firstchar;
      for (; (strpos < len) && !fDone; strpos++)
      {
        if (fMustBacktrack)
        {
          strpos--;
          fMustBacktrack = false;
        }
        ch = str[strpos];
        switch (ch)
        {
          case '\0':
          case '\t':
          case '\n':
          case '\f':
          case '\r':
          case '\x1B':
          case ' ':
            {
              // Runs of whitespace add no empty tokens, since a token is only ended once some text
              // has been gathered.
              fTerminate = sb.Length > 0;
              break;
            }
          case ';':
            {
              // A comment runs to the next line break. strpos lands on the break, or on the end of
              // the text, and the loop increment steps past it.
              strpos = SkipToChar(str, strpos, new char[] { '\n', '\r' });
              break;
            }
          case '(':
          case ')':
            {
              paren_level += ch == '(' ? 1 : -1;
              if (sb.Length > 0)
              {
                fTerminate = true;
                // A paren directly after a token ends that token, and the '(' is read again on the
                // next pass so it can begin a nested list; it is counted only then.
                if (ch == '(')
                {
                  fMustBacktrack = true;
                  paren_level--;
                  break;
                }
              }
              else
              {
                if (ch == '(')
                {
                  // A list that follows other tokens, or sits inside the opening list, is copied
                  // whole as one token: "(a (b c) d)" yields "a", "(b c)" and "d".
                  if ((ret.Count > 0) || (paren_level > 1))
                  {
                    //
                    // Nested expressions get returned as raw text
                    //
                    int matched_paren_len = MatchingParenLength(str, strpos, len);
                    sb.Append(str, strpos, matched_paren_len);
                    fTerminate = true;
                    strpos += matched_paren_len;
                    // strpos is already past the nested list, so the increment is cancelled to
                    // avoid skipping the character after it.
                    fMustBacktrack = true;
                    paren_level--;
                  }
                }
              }
              if (paren_level <= 0)
                fDone = true;
              break;
            }
          case '"':
            {
              if (strpos >= len)
                fDone = true;
              strpos++;
              for (; !fDone && (strpos < len); strpos++)
              {
                if (str[strpos] == '\\' && (strpos < (len - 1)))
                {
                  // n, r, t, f, e and 0 decode to control characters, and any other escaped
                  // character is kept as is, so \" gives a quote.
                  switch (str[++strpos])
                  {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'e': sb.Append('\x1B'); break;
                    case '0': sb.Append('\0'); break;
                    default:
                      sb.Append(str[strpos]);
                      break;
                  }
                }
                else if (str[strpos] == '"')
                {
                  // The closing quote ends the token even when nothing was gathered, so "" yields
                  // an empty token. strpos stays on the quote for the outer increment.
                  fTerminate = true;
                  break;
                }
                else
                {
                  // Plain characters are copied in a run up to the next special terminator,
                  // leaving strpos on the last one copied.
                  sb.Append(str[strpos]);
                  strpos++;
                  while (strpos < len)
                  {
                    char nextch = str[strpos];
                    if ((nextch < 128) && BSpecialTerminators[nextch])
                    {
                      strpos--;
                      break;
                    }
                    sb.Append(nextch);
                    strpos++;
                  }
                }
                // Reaching the last character inside a string ends the parse, so an unterminated
                // string returns its text up to the end.
                if (strpos >= (len - 1))
                  fDone = true;
              }
              break;
            }
          case '\\':
            {
              // An escaped character joins the current token, so a\ b is read as the single token
              // "a b".
              switch (str[++strpos])
              {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'f': sb.Append('\f'); break;
                case 'e': sb.Append('\x1B'); break;
                case '0': sb.Append('\0'); break;
                default:
                  sb.Append(str[strpos]);
                  break;
              }
              break;
            }
          default:
            {
              // Characters at or above 128 never end a token, because the tables only cover codes
              // below 128.
              sb.Append(ch);
              strpos++;
              while (strpos < len)
              {
                char nextch = str[strpos];
                if ((nextch < 128) && BNormalTerminators[nextch])
                {
                  strpos--;
                  break;
                }
                sb.Append(nextch);
                strpos++;
              }
              break;
            }
        }

        if (fTerminate)
        {
          ret.Add(sb.ToString());
          fTerminate = false;
          sb.Length = 0;
        }
      }

      if (sb.Length != 0)
        ret.Add(sb.ToString());

      firstchar = (strpos >= len) ? -1 : strpos;
      return ret.ToArray();
    }

    /// <summary>
    /// Characters that end an unquoted token; unquoted EscapedString output escapes these.
    /// </summary>
    private static HashSet<char> NormalTerminators = new HashSet<char> { '\\', ' ', '\t', '\n', '\f', '\r', '\'', '"', '(', ')', '[', ']',
                                                                                                  '#', ';', '`', ',', '{', '}', '\0', '\x1B' };

    /// <summary>
    /// The smaller set escaped inside quoted strings, where spaces and parens are ordinary text.
    /// </summary>
    private static HashSet<char> SpecialTerminators = new HashSet<char> { '\t', '\n', '\f', '\r', '\0', '\x1B', '\\', '"' };
    private static bool[] BNormalTerminators = new bool[128];
    private static bool[] BSpecialTerminators = new bool[128];
    private static bool[] BSymbolTerminators = new bool[128];
    /// <summary>
    /// Set inside the lock once the tables are filled, so a thread that checks it without the
    /// lock sees it true only after filling is done.
    /// </summary>
    private static bool TerminatorsConfigured = false;

    /// <summary>
    /// LispParse and EscapedString call this on each use, so only the first caller takes the lock.
    /// The tables are filled in place, so an array fetched before this runs still sees the filled
    /// values.
    /// </summary>
    public static void InitializeTerminators()
    {
      if (!TerminatorsConfigured)
      {
        lock (NormalTerminators)
        {
          if (!TerminatorsConfigured)
          {
            foreach (char ch in NormalTerminators)
              BNormalTerminators[ch] = true;
            foreach (char ch in SpecialTerminators)
              BSpecialTerminators[ch] = true;
            for (int cur = 0; cur < 128; cur++)
              BSymbolTerminators[cur] = true;
            for (int cur = 'a'; cur <= 'z'; cur++)
              BSymbolTerminators[cur] = false;
            for (int cur = 'A'; cur <= 'Z'; cur++)
              BSymbolTerminators[cur] = false;
            for (int cur = '0'; cur <= '9'; cur++)
              BSymbolTerminators[cur] = false;
            BSymbolTerminators['_'] = false;
            TerminatorsConfigured = true;
          }
        }
      }
    }

    public static string EscapedString(string str, bool quoted, bool[] terminators)
    {
      if (str == null) str = "";

      int insertcount = 0;
      int pos;
      int rest = str.Length;
      char[] escbuf = new char[(rest * 2) + 1 + (quoted ? 2 : 0)];

      InitializeTerminators();

      if (quoted)
        escbuf[insertcount++] = '"';

      for (pos = 0; pos < rest; pos++)
      {
        char ch = str[pos];
        // Control characters get the same letter codes that LispParse decodes, so a tab becomes \t
        // and the text parses back unchanged.
        if ((ch < 128) && terminators[ch])
        {
          escbuf[insertcount++] = '\\';
          switch (ch)
          {
            case '\t': escbuf[insertcount++] = 't'; break;
            case '\n': escbuf[insertcount++] = 'n'; break;
            case '\f': escbuf[insertcount++] = 'f'; break;
            case '\r': escbuf[insertcount++] = 'r'; break;
            case '\x1B': escbuf[insertcount++] = 'e'; break;
            case '\0': escbuf[insertcount++] = '0'; break;
            default:
              escbuf[insertcount++] = ch;
              break;
          }
        }
        else
          escbuf[insertcount++] = ch;
      }

      if (quoted)
        escbuf[insertcount++] = '"';

      return new string(escbuf, 0, insertcount);
    }

    private static string EscapedString2(string str, bool quoted, bool[] terminators)
    {
      if (str == null) str = "";

      StringBuilder sb = new StringBuilder();

      InitializeTerminators();

      int pos;
      int rest = str.Length;
      if (quoted)
        sb.Append('"');

      for (pos = 0; pos < rest; pos++)
      {
        char ch = str[pos];

        if ((ch < 128) && terminators[ch])
        {
          sb.Append('\\');
          switch (ch)
          {
            case '\t': sb.Append('t'); break;
            case '\n': sb.Append('n'); break;
            case '\f': sb.Append('f'); break;
            case '\r': sb.Append('r'); break;
            case '\x1B': sb.Append('e'); break;
            case '\0': sb.Append('0'); break;
            default:
              sb.Append(ch);
              break;
          }
        }
        else
          sb.Append(ch);
      }
      if (quoted)
        sb.Append('"');

      return sb.ToString();
    }

    public static string EscapedString(string str, bool quoted, bool special_only)
    {
      bool[] bArray;

      if (special_only)
        bArray = BSpecialTerminators;
      else
        bArray = BNormalTerminators;

      return EscapedString(str, quoted, bArray);
    }

    public static string EscapedString(string str, bool quoted)
    {
      // Quoted text escapes only the special set, because spaces and parens inside quotes do not
      // end a token. Unquoted text escapes the normal set.
      return EscapedString(str, quoted, quoted ? true : false);
    }

    /// <summary>
    /// Escapes everything but letters, digits and underscore, then prefixes a backslash when the
    /// result starts with a digit: "1a-b" becomes \1a\-b.
    /// </summary>
    public static string EscapedSymbol(string str)
    {
      string ret = EscapedString(str, false, BSymbolTerminators);
      if (Char.IsDigit(ret[0]))
        ret = "\\" + ret;
      return ret;
    }

    /// <summary>
    /// Converts an assoc string (as returned from the hub) into a dictionary for easy access.
    /// </summary>
    /// <param name="caseInsensitive">true if string lookups are to be case insensitive</param>
    public Dictionary<string, string> AssocToDictionary(bool caseInsensitive = false)
    {
      var retVal = new Dictionary<string, string>(caseInsensitive ? StringComparer.InvariantCultureIgnoreCase : StringComparer.InvariantCulture);
      // Consumes this instance's next expression, whose elements are each the raw text of a nested
      // list such as "(a 1)" that is parsed again on its own. So "((a 1) (b 2))" maps a to 1 and b
      // to 2. Lists of any other length are dropped, a repeated key keeps its last value, and with
      // no input left the dictionary is empty.
      foreach (string cookie in GetNextExpression() ?? new string[0])
      {
        var quad = new LispString(cookie);
        string[] parts = quad.GetNextExpression();

        if (parts.Length == 2)//we omit potential errors
          retVal[parts[0]] = parts[1];
      }
      return retVal;
    }
  }
  //////////////////////////////////////////////////////////////////////
}
