/*
 * Acts as a remoting lease sponsor controlled by Running: while it is true, each renewal request
 * extends the lease by 30 seconds; otherwise it returns zero and the lease may end.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace RENDANOR.LTT.TS
{
    public class KeepAliveSponsor : ISponsor
    {
        #region properties

        public bool Running { get; set; }

        #endregion

        public KeepAliveSponsor()
        {
            Running = false;
        }

        public TimeSpan Renewal(ILease lease)
        {
            if (Running)
            {
                return TimeSpan.FromSeconds(30);
            }
            else
            {
                return TimeSpan.FromSeconds(0);
            }
        }
    }
}
