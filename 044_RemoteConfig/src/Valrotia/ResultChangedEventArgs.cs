/*
 * Carries one result object as event data; the constructor sets it and Result exposes it
 * read-only.
 */
using Valrotia.DataHubAPI;
using Scripting.SSharp.Runtime;
using Scripting.SSharp.Runtime.Promotion;
using System;

namespace Valrotia
{
    public class ResultChangedEventArgs : EventArgs
    {
        private object _result;

        public object Result { get { return _result; } }

        public ResultChangedEventArgs(object result)
        {
            _result = result;
        }
    }
}
