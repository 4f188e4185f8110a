/*
 * Option bits for a text prompt, with MultiLine the only one.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace RemoteConfig.Extras
{
    [Flags]
    public enum TextPromptOptions
    {
        None = 0x00000000,
        MultiLine = 0x00000001,
    }
}
