using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    // _sCHLoopParams
    /// <summary>
    ///  Chameleon commands are sent on a regular basis to maintain the connection between the device and the Chameleon service.
    /// The periodic status polling time is set here to setup the communication state of the Chameleon service as well.
    /// </summary>
    public class CHLoopParams : BaseChameleonInputOutput<_sCHLoopParams>
    {
        #region Public members

        /// <summary>
        /// Device status polling loop time, in ms
        /// </summary>
        public uint	PollingStatusTimeMs	{ get; private set; }

        /// <summary>
        /// Minimum time, in ms, for the paper path to be free
        /// </summary>
        public uint	PaperMinTimeFreeMs	{ get; private set; }

        /// <summary>
        /// Minimum time, in ms, for the paper path to be covered
        /// </summary>
        public uint PaperMinTimeCoverMs	{ get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// All timings are zero by default. What zero means is left to the native side.
        /// </summary>
        public CHLoopParams()
        {
            PollingStatusTimeMs = 0;
            PaperMinTimeFreeMs = 0;
            PaperMinTimeCoverMs = 0;
        }
        /// <summary>
        /// The argument order is polling, then free, then cover. The cover value is assigned before
        /// the free value, but because the two are independent the result is the same.
        /// </summary>
        public CHLoopParams(uint pollingStatusMs, uint paperMinTimeFreeMs, uint paperMinTimeCoverMs)
        {
            PollingStatusTimeMs = pollingStatusMs;
            PaperMinTimeCoverMs = paperMinTimeCoverMs;
            PaperMinTimeFreeMs = paperMinTimeFreeMs;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The fields are mapped by name, so mixing up the free and cover timings would silently
        /// swap the two debounce times.
        /// </summary>
        internal override void FillWithStructEquivalent(in _sCHLoopParams structEquivalent)
        {
            PollingStatusTimeMs = structEquivalent.polling_status_time_ms;
            PaperMinTimeFreeMs = structEquivalent.paper_min_time_free_ms;
            PaperMinTimeCoverMs = structEquivalent.paper_min_time_cover_ms;
        }

        /// <summary>
        /// The field order in the initializer does not matter, because each value is matched by
        /// name.
        /// </summary>
        internal override _sCHLoopParams ToStructEquivalent()
        {
            return new _sCHLoopParams
            {
                polling_status_time_ms = PollingStatusTimeMs,
                paper_min_time_cover_ms = PaperMinTimeCoverMs,
                paper_min_time_free_ms = PaperMinTimeFreeMs
            };
        }
        #endregion

    }
}
