/*
 * Attributes of a data point that can be picked out one by one.
 */
using Valrotia;
using System.Windows;

namespace RemoteConfig.Email
{
    public enum PointAttribute
    {
        Name,
        Value,
        Quality,
        Timestamp,
    }
}
