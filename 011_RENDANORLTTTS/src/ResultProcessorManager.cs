/*
 * Keeps one ResultProcessor per station ID in a dictionary guarded by a static lock, and is served
 * as a remoting singleton. A single KeepAliveSponsor is registered on the manager's own lease and
 * on each processor's lease. Adding a processor switches the sponsor on, and removing the last one
 * switches it off, so the leases can lapse. The manager's lease uses 30-second initial and
 * renew-on-call times with a 5-second sponsorship timeout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;

namespace RENDANOR.LTT.TS
{
    public class ResultProcessorManager : MarshalByRefObject
    {
        #region Attributes

        /// <summary>
        /// The lock is static, so every manager instance in the process shares it.
        /// </summary>
        private static readonly object _lockObject = new object();

        #endregion

        #region Properties

        public string UID { get; private set; }

        public KeepAliveSponsor Sponsor { get; private set; }
        private Dictionary<string, ResultProcessor> resultProcessors = new Dictionary<string, ResultProcessor>();

        #endregion

        private NLog.Logger _appLog = NLog.LogManager.GetLogger("ltt.app");
        public ResultProcessorManager()
        {
            UID = Guid.NewGuid().ToString();

            Sponsor = new KeepAliveSponsor();

            _appLog.Debug("ResultProcessorManager " + UID + " created");
        }

        ~ResultProcessorManager()
        {
            _appLog.Debug("ResultProcessorManager " + UID + " destructed");
        }

        /// <summary>
        /// Adding an ID that already exists returns the stored processor instead of creating a
        /// second one. Running is set to true only when a new processor is added.
        /// </summary>
        public ResultProcessor AddResultprocessor(string stationID)
        {
            ResultProcessor retVal = null;

            lock (_lockObject)
            {
                if (!resultProcessors.ContainsKey(stationID))
                {

                    retVal = new ResultProcessor(stationID);

                    // register sponsor to keep this processor "alive"
                    ((ILease)retVal.InitializeLifetimeService()).Register(Sponsor); 

                    resultProcessors.Add(stationID, retVal);
                    Sponsor.Running = true;
                }
                else
                {
                    retVal = GetResultProcessor(stationID);
                }
            }

            return retVal;
        }

        public int RemoveResultProcessor(string stationID)
        {
            lock (_lockObject)
            {
                if (resultProcessors.ContainsKey(stationID))
                {
                    // Recording is cleaned up before the processor leaves the map. An unknown ID
                    // changes nothing, but still returns the count and switches the sponsor off if
                    // the map is empty.
                    resultProcessors[stationID].CleanupMeasurementRecording();
                    resultProcessors.Remove(stationID);
                }

                // set sponsor to stop keeping all processor "alive" after this one has been removed..
                if (resultProcessors.Count == 0)
                {
                    _appLog.Debug("ResultProcessorManager " + UID + ": no more result processors -> ending lease time");
                    Sponsor.Running = false;
                }

                return resultProcessors.Count;
            }
        }

        public ResultProcessor GetResultProcessor(string stationID)
        {
            lock (_lockObject)
            {
                if (resultProcessors.ContainsKey(stationID))
                {
                    return resultProcessors[stationID];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Configures the lease only in the Initial state, because lease times can only be changed
        /// before the lease becomes active. The sponsor registered here keeps the manager alive
        /// while Running is true.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();

            if (lease.CurrentState == LeaseState.Initial)
            {
                 lease.Register(Sponsor);
                 lease.InitialLeaseTime = TimeSpan.FromSeconds(30);
                 lease.RenewOnCallTime = TimeSpan.FromSeconds(30);
                 lease.SponsorshipTimeout = TimeSpan.FromSeconds(5);
            }
            return lease;
        }

    }
}
