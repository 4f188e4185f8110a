/*
 * Derives from the framework HyperlinkButton control and adds no members of its own.
 */
using System.Windows.Controls;

namespace GardeBex
{
    public class HyperlinkButton : System.Windows.Controls.HyperlinkButton
    {
    }
}
