/*
 * Binding kinds for a parameter; Script carries an annotation with Ignore set false.
 */
namespace Valrotia.DataHubWebView
{
    public enum ParameterBindingType
    {
        None = 0,
        Point = 1,
        Simple = 2,

        [EnumEnumeratorAnnotation(Ignore = false)]
        Script = 3
    }
}
