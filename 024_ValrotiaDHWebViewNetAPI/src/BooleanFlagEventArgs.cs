using System;

namespace Valrotia.ValrotiaAPI
{
    /// <summary>
    /// A flag about to change from OriginalValue to NewValue; a handler may Cancel the change.
    /// </summary>
    public class BooleanFlagEventArgs : EventArgs
    {
        public bool OriginalValue { get; private set; }

        public bool NewValue { get; private set; }

        public bool Cancel { get; set; }

        public BooleanFlagEventArgs(bool originalValue, bool newValue)
        {
            OriginalValue = originalValue;
            NewValue = newValue;
        }
    }
}
