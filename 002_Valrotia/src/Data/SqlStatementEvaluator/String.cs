/*
 * Splits one part of a SQL-like statement into a field name, a comparison or sort keyword, and a
 * parameter index. The part is a WHERE condition, an ORDER BY entry, or a SELECT part, whose
 * characters are mostly ignored. Characters arrive one at a time through the Character setter. A
 * state held in _currentProperty moves between field name, comparison and parameter index as
 * whitespace, operators and '@' arrive. Setting Ready to true ends the part and classifies the
 * comparison text into a StringPartType through DetermineType. Characters read after the part has
 * ended are kept in NextPartText instead of being dropped.
 */
using System;
using System.Text;
using System.Globalization;

namespace Valrotia.Data.SqlStatementEvaluator
{
		internal class StringPart
		{
				bool _addedToCollection;
				/// <summary>
				/// Decides which buffer an ordinary character goes to; it is changed only by
				/// SwitchToComparison and SwitchToParameterIndex.
				/// </summary>
				CurrentPropertyEnum _currentProperty = CurrentPropertyEnum.FieldName;
				StringBuilder _fieldName = new StringBuilder();
				/// <summary>
				/// Text that arrived after this part ended, such as an operator after a keyword, a
				/// bracket after a field name, or the character that broke a sort or LIKE keyword.
				/// </summary>
				StringBuilder _nextPartText = new StringBuilder();
				/// <summary>
				/// Holds the operator, keyword or bracket that DetermineType classifies; for ORDER
				/// BY it holds the ASC or DESC direction.
				/// </summary>
				StringBuilder _comparison = new StringBuilder();
				bool _ready;
				SqlStatementPartEnum _sqlStatementPart;
				/// <summary>
				/// Stays at its default, StringPartType.And (the first member), until DetermineType
				/// runs; it is never set for a SELECT part.
				/// </summary>
				StringPartType _type;
				object _parameter;
				/// <summary>
				/// Digits read after '@' in a WHERE part, parsed on demand by ParameterIndex.
				/// </summary>
				StringBuilder _valueIndex = new StringBuilder();

				public StringPart(SqlStatementPartEnum sqlStatementPart)
				{
						_sqlStatementPart = sqlStatementPart;
				}

				public bool AddedToCollection
				{
						get { return _addedToCollection; }
						set { _addedToCollection = value; }
				}


				public char Character
				{
						set
						{
								// A space while the current buffer is still empty returns at once,
								// so leading or repeated whitespace has no effect.
								if (char.IsWhiteSpace(value))
								{
										switch (_sqlStatementPart)
										{
												case SqlStatementPartEnum.Select:
														return;
												case SqlStatementPartEnum.OrderBy:
														// ORDER BY: a space after the field name moves on to
														// the sort direction, and a space after the
														// direction ends the entry.
														switch (_currentProperty)
														{
																case CurrentPropertyEnum.FieldName:
																		if (_fieldName.Length > 0)
																		{
																				SwitchToComparison();
																		}
																		return;
																case CurrentPropertyEnum.Comparison:
																		if (_comparison.Length > 0)
																		{
																				Ready = true;
																		}
																		return;
														}
														return;
												case SqlStatementPartEnum.Where:
														// WHERE: spaces step from field name to operator to
														// parameter index, and a space after the index
														// digits ends the condition.
														switch (_currentProperty)
														{
																case CurrentPropertyEnum.FieldName:
																		if (_fieldName.Length > 0)
																		{
																				SwitchToComparison();
																		}
																		return;
																case CurrentPropertyEnum.Comparison:
																		if (_comparison.Length > 0)
																		{
																				SwitchToParameterIndex();
																		}
																		return;
																case CurrentPropertyEnum.ParameterIndex:
																		if (_valueIndex.Length > 0)
																		{
																				Ready = true;
																		}
																		return;
														}
														return;
										}
								}

								switch (value)
								{
										// '<', '>' and '=' matter only in WHERE, where they force
										// the comparison state; SwitchToComparison throws if no
										// field name has been read. If the field name was a
										// keyword such as AND, that call has already set Ready, so
										// the operator is passed on in NextPartText.
										case '<':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																return;
														case SqlStatementPartEnum.OrderBy:
																return;
														case SqlStatementPartEnum.Where:
																SwitchToComparison();
																if (_ready) { _nextPartText.Append(value); }
																else { _comparison.Append(value); }
																return;
												}
												return;
										case '>':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																return;
														case SqlStatementPartEnum.OrderBy:
																return;
														case SqlStatementPartEnum.Where:
																SwitchToComparison();
																if (_ready) { _nextPartText.Append(value); }
																else { _comparison.Append(value); }
																return;
												}
												return;
										case '=':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																return;
														case SqlStatementPartEnum.OrderBy:
																return;
														case SqlStatementPartEnum.Where:
																SwitchToComparison();
																if (_ready) { _nextPartText.Append(value); }
																else { _comparison.Append(value); }
																return;
												}
												return;
										// A bracket always ends the part. In WHERE with no field
										// name read, it becomes the comparison, so "(" gives
										// LeftBracket. After a field name it goes to NextPartText,
										// and the Ready setter turns the field name into the
										// comparison: "NOT(" gives type Not with "(" left over.
										case '(':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																break;
														case SqlStatementPartEnum.OrderBy:
																break;
														case SqlStatementPartEnum.Where:
																if (_fieldName.Length == 0) { _comparison.Append(value); }
																else { _nextPartText.Append(value); }
																break;
												}
												Ready = true;
												return;
										case ')':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																break;
														case SqlStatementPartEnum.OrderBy:
																break;
														case SqlStatementPartEnum.Where:
																if (_fieldName.Length == 0) { _comparison.Append(value); }
																else { _nextPartText.Append(value); }
																break;
												}
												Ready = true;
												return;
										// Marks the start of the parameter index in WHERE; the '@'
										// itself is not stored.
										case '@':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																return;
														case SqlStatementPartEnum.OrderBy:
																return;
														case SqlStatementPartEnum.Where:
																SwitchToParameterIndex();
																return;
												}
												break;
										// Ends an ORDER BY entry once a field name exists; the
										// comma is never stored and does nothing in the other
										// parts.
										case ',':
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																break;
														case SqlStatementPartEnum.OrderBy:
																if (_fieldName.Length > 0) { Ready = true; }
																break;
														case SqlStatementPartEnum.Where:
																break;
												}
												break;
										default:
												switch (_sqlStatementPart)
												{
														case SqlStatementPartEnum.Select:
																return;
														case SqlStatementPartEnum.OrderBy:
																// ORDER BY example "Name DESC,": the space moves on
																// to the direction, D, E, S and C pass
																// ValidateSortCharacter, and the comma sets Ready,
																// giving Desc. In "Name x" the 'x' fails the check,
																// so it goes to NextPartText after any partial
																// direction text, and the entry ends as Asc.
																switch (_currentProperty)
																{
																		case CurrentPropertyEnum.FieldName:
																				_fieldName.Append(value);
																				break;
																		case CurrentPropertyEnum.Comparison:
																				if (ValidateSortCharacter(value)) { _comparison.Append(value); }
																				else
																				{
																						if (_comparison.Length > 0)
																						{
																								_nextPartText.Append(_comparison.ToString());
																								_comparison = new StringBuilder();
																						}
																						_nextPartText.Append(value);
																						Ready = true;
																				}
																				break;
																}
																break;
														case SqlStatementPartEnum.Where:
																switch (_currentProperty)
																{
																		case CurrentPropertyEnum.FieldName:
																				_fieldName.Append(value);
																				break;
																		// Only letters continuing LIKE are taken as a word
																		// operator. Any other letter ends the part and moves
																		// the comparison text gathered so far, plus that
																		// letter, to NextPartText.
																		case CurrentPropertyEnum.Comparison:
																				if (ValidateComparisonCharacter(value)) { _comparison.Append(value); }
																				else
																				{
																						if (_comparison.Length > 0)
																						{
																								_nextPartText.Append(_comparison.ToString());
																								_comparison = new StringBuilder();
																						}
																						_nextPartText.Append(value);
																						Ready = true;
																				}
																				break;
																		case CurrentPropertyEnum.ParameterIndex:
																				// Only digits may follow '@'; any other non-space
																				// character throws.
																				if (!char.IsDigit(value)) { throw new InvalidOperationException("ParameterIndex contains non-digit character: " + value.ToString()); }
																				_valueIndex.Append(value);
																				break;
																}
																break;
												}
												break;
								}
						}
				}

				/// <summary>
				/// The setter appends, so it adds to any name already read instead of replacing it.
				/// </summary>
				public string FieldName
				{
						get { return _fieldName.ToString(); }
						set { _fieldName.Append(value); }
				}

				/// <summary>
				/// Returns null, not an empty string, when nothing ran over into the next part.
				/// </summary>
				public string NextPartText
				{
						get { return _nextPartText.Length == 0 ? null : _nextPartText.ToString(); }
				}

				public object Parameter
				{
						get { return _parameter; }
						set { _parameter = value; }
				}

				public int ParameterIndex
				{
						// Returns -1 when no digits followed '@'; Int32.Parse throws
						// OverflowException for a digit run above Int32.MaxValue.
						get { return _valueIndex.Length == 0 ? -1 : Int32.Parse(_valueIndex.ToString(), CultureInfo.InvariantCulture); }
				}

				public bool Ready
				{
						get { return _ready; }
						// Setting true closes the part. For WHERE, a field name with no comparison
						// is first moved into the comparison, then DetermineType classifies it and
						// throws on unknown text. Setting false only clears the flag.
						set
						{
								_ready = value;
								if (_ready)
								{
										switch (_sqlStatementPart)
										{
												case SqlStatementPartEnum.Select:
														break;
												case SqlStatementPartEnum.OrderBy:
														break;
												case SqlStatementPartEnum.Where:
														if (_fieldName.Length > 0 & _comparison.Length == 0)
														{
																_comparison.Append(_fieldName.ToString());
																_fieldName = new StringBuilder();
														}
														break;
										}
										DetermineType();
								}
						}
				}

				public StringPartType Type
				{
						get { return _type; }
				}

				/// <summary>
				/// Maps the comparison text to a StringPartType by exact, case-sensitive match;
				/// ORDER BY with no direction defaults to Asc. Unknown text throws
				/// InvalidOperationException, and SELECT parts keep the default type.
				/// </summary>
				void DetermineType()
				{
						switch (_sqlStatementPart)
						{
								case SqlStatementPartEnum.Select:
										return;
								case SqlStatementPartEnum.OrderBy:
										if (_comparison.Length == 0) { _type = StringPartType.Asc; }
										else
										{
												switch (_comparison.ToString())
												{
														case "ASC":
																_type = StringPartType.Asc;
																break;
														case "DESC":
																_type = StringPartType.Desc;
																break;
														default:
																throw new InvalidOperationException("Unrecognized part type: " + _fieldName.ToString());
												}
										}
										break;
								case SqlStatementPartEnum.Where:
										switch (_comparison.ToString())
										{
												case "AND":
														_type = StringPartType.And;
														break;
												case "=":
														_type = StringPartType.Equal;
														break;
												case ">":
														_type = StringPartType.Grater;
														break;
												case ">=":
														_type = StringPartType.GraterOrEqual;
														break;
												case "(":
														_type = StringPartType.LeftBracket;
														break;
												case "<":
														_type = StringPartType.Less;
														break;
												case "<=":
														_type = StringPartType.LessOrEqual;
														break;
												case "LIKE":
														_type = StringPartType.Like;
														break;
												case "NOT":
														_type = StringPartType.Not;
														break;
												case "OR":
														_type = StringPartType.Or;
														break;
												case ")":
														_type = StringPartType.RightBracket;
														break;
												default:
														throw new InvalidOperationException("Unrecognized part type: " + _fieldName.ToString());
										}
										break;
						}
				}

				/// <summary>
				/// Throws when no field name has been read, so a WHERE operator cannot come first.
				/// A field name that is a logical keyword or bracket moves to the comparison and
				/// ends the part at once; in every case the state becomes Comparison.
				/// </summary>
				void SwitchToComparison()
				{
						if (_fieldName.Length == 0) { throw new InvalidOperationException("Field name cannot be empty"); }

						if (_fieldName.ToString() == "AND" || _fieldName.ToString() == "(" || _fieldName.ToString() == "NOT" || _fieldName.ToString() == "OR" || _fieldName.ToString() == ")")
						{
								_comparison.Append(_fieldName.ToString());
								_fieldName = new StringBuilder();
								Ready = true;
						}
						_currentProperty = CurrentPropertyEnum.Comparison;
				}

				void SwitchToParameterIndex()
				{
						_currentProperty = CurrentPropertyEnum.ParameterIndex;
				}

				/// <summary>
				/// Accepts a letter only if it continues the word LIKE at the current length, for
				/// example 'I' when "L" is already held; any character from length 4 on is
				/// rejected.
				/// </summary>
				bool ValidateComparisonCharacter(char value)
				{
						if (_comparison.Length == 0)
						{
								if (value == 'L') { return true; }
								return false;
						}
						if (_comparison.Length == 1)
						{
								if (value == 'I') { return true; }
								return false;
						}
						if (_comparison.Length == 2)
						{
								if (value == 'K') { return true; }
								return false;
						}
						if (_comparison.Length == 3)
						{
								if (value == 'E') { return true; }
								return false;
						}
						return false;
				}

				/// <summary>
				/// Checks each position on its own against the letters of ASC and DESC: A or D,
				/// then S or E, then C or S, then C. Any prefix of either word therefore passes,
				/// and every character after four letters is rejected.
				/// </summary>
				bool ValidateSortCharacter(char value)
				{
						if (_comparison.Length == 0)
						{
								if (value == 'A' || value == 'D') { return true; }
								return false;
						}
						if (_comparison.Length == 1)
						{
								if (value == 'S' || value == 'E') { return true; }
								return false;
						}
						if (_comparison.Length == 2)
						{
								if (value == 'C' || value == 'S') { return true; }
								return false;
						}
						if (_comparison.Length == 3)
						{
								if (value == 'C') { return true; }
								return false;
						}
						return false;
				}
		}

		/// <summary>
		/// States of the Character state machine, held in _currentProperty.
		/// </summary>
		internal enum CurrentPropertyEnum
		{
				FieldName,
				Comparison,
				ParameterIndex,
				SortDirection
		}
		internal enum SqlStatementPartEnum
		{
				OrderBy,
				Select,
				Where
		}
		internal enum StringPartType
		{
				And,
				Asc,
				Desc,
				Equal,
				Grater,
				GraterOrEqual,
				LeftBracket,
				Less,
				LessOrEqual,
				Like,
				Not,
				Or,
				RightBracket
		}
}
