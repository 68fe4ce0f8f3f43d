/*
 * Tracks which error numbers were already recorded in the current interval, so that with
 * OncePerCycle set each measurement is stored at most once per interval. The only state is a map
 * from ErrorNumber to a persisted flag. For the rule to hold, CheckForTrackerReset must run before
 * CanResultDataBePersisted, so that a new interval starts empty.
 * SetResultAlreadyPersistenInCurrentIntervall must then be called once the record has been stored.
 */
using System.Collections.Generic;
using RENDANOR.LTT.Config;

namespace RENDANOR.LTT.TS
{
    public class RecordTracker
    {
        /// <summary>
        /// Starts at -1, which differs from any non-negative cycle count, so the first reset check
        /// under a cycle-based schema clears the map.
        /// </summary>
        private int _currentCycle = -1;
        private IDictionary<int, bool> _resultAlreadyPersistedInThisCycle;
        private readonly LttDataRecordingConfig _recordingConfig;

        public RecordTracker(LttDataRecordingConfig recordingConfig)
        {
            _resultAlreadyPersistedInThisCycle = new Dictionary<int, bool>();
            _recordingConfig = recordingConfig;
        }

        public bool CanResultDataBePersisted(MeasurementRecordSetFactory resultFactory)
        {
            // Without OncePerCycle every result may be stored, and the map is not consulted.
            if (!_recordingConfig.OncePerCycle) return true;

            return !RecordIsAlreadyPersistedInCurrentIntervall(resultFactory);
        }

        public void SetResultAlreadyPersistenInCurrentIntervall(MeasurementRecordSetFactory resultFactory)
        {
            _resultAlreadyPersistedInThisCycle[resultFactory.Result.ErrorNumber] = true;
        }

        public void CheckForTrackerReset(MeasurementRecordSetFactory resultFactory)
        {
            switch (_recordingConfig.RecordingSchema)
            {
                case LttDataRecordingConfig.RecordingSchemaEnum.RecordAll:
                case LttDataRecordingConfig.RecordingSchemaEnum.RecordByCycle:
                case LttDataRecordingConfig.RecordingSchemaEnum.RecordByTcc:
                    // Cycle-based schemas begin a new interval whenever the cycle count changes;
                    // moving from cycle 41 to 42, for example, forgets every entry.
                    if (_currentCycle != resultFactory.CurrentCycles)
                    {
                        _currentCycle = resultFactory.CurrentCycles;
                        _resultAlreadyPersistedInThisCycle.Clear();
                    }

                    break;
                case LttDataRecordingConfig.RecordingSchemaEnum.RecordByTime:
                    // Under RecordByTime the map is cleared while the time-recording flag is off,
                    // so the next recording window starts empty.
                    if (!resultFactory.RecordingByTimeIsActive)
                    {
                        _resultAlreadyPersistedInThisCycle.Clear();
                    }

                    break;
            }
        }

        /// <summary>
        /// An unknown error number is added as false, so the first query for it returns false and
        /// leaves an entry behind.
        /// </summary>
        private bool RecordIsAlreadyPersistedInCurrentIntervall(MeasurementRecordSetFactory resultFactory)
        {
            int errorNumber = resultFactory.Result.ErrorNumber;
            if (!_resultAlreadyPersistedInThisCycle.ContainsKey(errorNumber))
            {
                _resultAlreadyPersistedInThisCycle[errorNumber] = false;
            }

            return _resultAlreadyPersistedInThisCycle[errorNumber];
        }
    }
}
