/*
 * Serves the text one character at a time from an upper-cased copy, returning '\0' once the
 * position passes the end so the reader can stop without knowing the length.
 */
using System.Globalization;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class CharacterProvider
    {
        private int _lengh;
        private int _position;
        private string _text;

        public CharacterProvider(string text)
        {
            _text = text.ToUpper(CultureInfo.InvariantCulture);
            _lengh = _text.Length;
        }

        public char Character
        {
            get
            {
                if(_position >= _lengh)
                {
                    return '\0';
                }
                return _text[_position];
            }
        }

        public void MoveNext()
        {
            _position++;
        }
    }
}
