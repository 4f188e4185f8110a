/*
 * Kinds of input check a text box can apply.
 */
namespace Valrotia
{
    public enum IOTextBoxValidationType
    {
        None,
        Custom,
        Integer,
        Real,
        PositiveInteger,
        PositiveReal,
        Identifier,
        Domain,
    };
}
