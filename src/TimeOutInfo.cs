/*
 * Holds one watched entry: duration, reference number, end time and caller object.
 */
using System;

namespace Symelor.Framework.Toolbox
{
    internal struct TimeOutInfo
    {
        public uint Duration;
        public uint RefTransNumber;
        public DateTime EndDateTime;
        public object UserObj;
    }
}
