/*
 * Connects to the ResultProcessorManager hosted by .NET Remoting over TCP on localhost, and for a
 * named station asks it for that station's ResultProcessor. A client built without a station ID
 * uses the Multi marker and registers nothing. Close removes the station from the manager and
 * drops the local reference. UID only labels log messages.
 */
using System;
using System.Runtime.Remoting;

namespace RENDANOR.LTT.TS
{
    public class ResultProcessorClient
    {
        #region attributes

        private const string MultiClientID = "Multi";

        private string _stationID;
        #endregion

        #region properties

        public string UID { get; private set; }

        public ResultProcessor ResultProcessor { get; private set; }

        /// <summary>
        /// Each read creates a new transparent proxy through Activator.GetObject. The server is not
        /// contacted until a member of that proxy is called.
        /// </summary>
        public ResultProcessorManager Manager
        {
            get
            {
                return (ResultProcessorManager) Activator.GetObject(typeof (ResultProcessorManager),
                                                                  string.Format("tcp://localhost:{0}/ResultProcessorManager", ResultProcessorServer.PORT));
            }
        }

        #endregion

        public ResultProcessorClient()
            : this(MultiClientID)
        {
        }
        private NLog.Logger _appLog = NLog.LogManager.GetLogger("ltt.app");

        public ResultProcessorClient(string stationID)
        {
            _stationID = stationID;
            UID = Guid.NewGuid().ToString();

            if (_stationID != MultiClientID)
            {
                // AddResultprocessor returns the existing processor when the station is already
                // registered, so two clients for one station share the same processor.
                ResultProcessor = Manager.AddResultprocessor(stationID);
                _appLog.Debug("ResultProcessorClient " + UID + " created. Manager ID = " + Manager.UID +
                                  " | ResultProcessor ID = " + ResultProcessor.UID);
            }
            else
            {
                _appLog.Debug("ResultProcessorClient " + UID + " created.");
            }
        }

        ~ResultProcessorClient()
        {
            _appLog.Debug("ResultProcessorClient " + UID + " destructed");
        }

        public void Close()
        {
            if (Manager != null)
            {
                // Multi clients never added a processor, so there is nothing to remove for them.
                if (_stationID != MultiClientID)
                {
                    Manager.RemoveResultProcessor(_stationID);
                }
                ResultProcessor = null;
                _appLog.Debug("ResultProcessorClient " + UID + " closed");
            }
        }
    }
}
