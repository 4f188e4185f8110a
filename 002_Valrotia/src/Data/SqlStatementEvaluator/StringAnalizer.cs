/*
 * Splits a statement into StringPart tokens by handing its upper-cased characters one at a time to
 * the current part, which reports through Ready when it is complete. Each completed part is stored
 * and replaced by a new part whose FieldName starts as the old part's NextPartText. Comparison
 * parts take their value from the constructor's values array by their ParameterIndex as they are
 * stored.
 */
using System;
using System.Collections.ObjectModel;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class StringAnalizer
    {
        private CharacterProvider _characterProvider;
        private Collection<StringPart> _stringParts;
        private object[] _values;
        private SqlStatementPartEnum _sqlStatementPart;

        /// <summary>
        /// Null or empty text throws; values must hold an entry for each parameter index the text
        /// refers to.
        /// </summary>
        public StringAnalizer(string text, SqlStatementPartEnum sqlStatementPart, params object[] values)
        {

            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            
            _characterProvider = new CharacterProvider(text);
            _stringParts = new Collection<StringPart>();
            _sqlStatementPart = sqlStatementPart;
            _values = values;
        }

        private void AddToCollection(ref StringPart stringPart)
        {
            AssignValue(ref stringPart);
            stringPart.AddedToCollection = true;
            _stringParts.Add(stringPart);
        }

        /// <summary>
        /// Only the six comparison types get a value; an index outside values throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void AssignValue(ref StringPart stringPart)
        {
            if (stringPart.Type == StringPartType.Equal || stringPart.Type == StringPartType.Grater || stringPart.Type == StringPartType.GraterOrEqual || stringPart.Type == StringPartType.Less
                || stringPart.Type == StringPartType.LessOrEqual || stringPart.Type == StringPartType.Like)
            {
                stringPart.Parameter = _values[stringPart.ParameterIndex];
            }
        }

        public Collection<StringPart> Analize()
        {
            StringPart stringPart = new StringPart(_sqlStatementPart);

            var character = _characterProvider.Character;
            while (character != '\0')
            {
                stringPart.Character = character;

                if (stringPart.Ready)
                {
                    var stringPart2 = new StringPart(_sqlStatementPart);
                    stringPart2.FieldName = stringPart.NextPartText;

                    AddToCollection(ref stringPart);
                    stringPart = stringPart2;    
                }

                _characterProvider.MoveNext();
                character = _characterProvider.Character;
            }

            // A part still open at the end of the text is forced Ready and stored if it has a
            // field name; both sides of & are evaluated.
            if(!stringPart.AddedToCollection & stringPart.FieldName.Length > 0)
            {
                stringPart.Ready = true;
                AddToCollection(ref stringPart);
            }

            return _stringParts;
        }
    }
}
