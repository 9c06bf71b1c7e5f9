/*
 * Carries three millisecond timing values between callers and the native _sCHLoopParams struct.
 * Callers build it with either constructor. ToStructEquivalent copies the properties into a new
 * struct, and FillWithStructEquivalent overwrites them from a struct that comes back. The setters
 * are private, so after construction only FillWithStructEquivalent changes the values.
 */
using ChameleonCSharpWrapper.Exceptions;

namespace ChameleonCSharpWrapper
{
    public class CHLoopParams: BaseChameleonInputOutput<_sCHLoopParams>
    {
        public uint PollingStatusTimeMs { get; private set; }
        
        public uint PaperMinTimeFreeMs { get; private set; }
        
        public uint PaperMinTimeCoverMs { get; private set; }

        public CHLoopParams()
        {
            PollingStatusTimeMs = default;
            PaperMinTimeFreeMs = default;
            PaperMinTimeCoverMs = default;
        }
        
        /// <summary>
        /// The arguments come in the order polling, free, cover. The body sets cover before free,
        /// but each value goes to its own property, so the order has no effect.
        /// </summary>
        public CHLoopParams(uint pollingStatusMs, uint paperMinTimeFreeMs, uint paperMinTimeCoverMs)
        {
            PollingStatusTimeMs = pollingStatusMs;
            PaperMinTimeCoverMs = paperMinTimeCoverMs;
            PaperMinTimeFreeMs = paperMinTimeFreeMs;
        }
        
        internal override void FillWithStructEquivalent(in _sCHLoopParams structEquivalent)
        {
            PollingStatusTimeMs = structEquivalent.polling_status_time_ms;
            PaperMinTimeFreeMs = structEquivalent.paper_min_time_free_ms;
            PaperMinTimeCoverMs = structEquivalent.paper_min_time_cover_ms;
        }

        internal override _sCHLoopParams ToStructEquivalent()
        {
            _sCHLoopParams sStruct = new _sCHLoopParams()
            {
                polling_status_time_ms = PollingStatusTimeMs,
                paper_min_time_cover_ms = PaperMinTimeCoverMs,
                paper_min_time_free_ms = PaperMinTimeFreeMs
            };
            
            return sStruct;
        }
    }
}
