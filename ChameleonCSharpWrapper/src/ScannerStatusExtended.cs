using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    // ScannerStatusExtendedStruct
    /// <summary>
    /// Extended device status to check when opening the interface
    /// </summary>
    public class ScannerStatusExtended : BaseChameleonInputOutput<ScannerStatusExtendedStruct>
    {
        #region Public members
        #region Scanner

        /// <summary>
        /// Returns the current status of the document scan process
        /// </summary>
        public OptionalStatus ScanInProgress { get; private set; }

        /// <summary>
        /// Returns the current status of the document ejection process
        /// </summary>
        public OptionalStatus EjectInProgress { get; private set; }

        /// <summary>
        /// Returns the current status of the document retraction process
        /// </summary>
        public OptionalStatus RetractInProgress { get; private set; }

        /// <summary>
        /// Returns the status of the ultrasound verification calibration process
        /// </summary>
        public OptionalStatus CalibrationInProgress { get; private set; }

        /// <summary>
        /// Returns the document size error status
        /// </summary>
        public OptionalStatus ErrorShortTicket { get; private set; }

        /// <summary>
        /// Returns the long document error status
        /// </summary>
        public OptionalStatus ErrorLongTicket { get; private set; }

        /// <summary>
        /// Returns the pit tickle error status
        /// </summary>
        public OptionalStatus ErrorPitTickle { get; private set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Copies each native status byte straight into OptionalStatus with a plain cast, so a byte
        /// value with no matching enum member is kept as is rather than rejected. Callers that
        /// switch on these properties need a default branch for such values.
        /// </summary>
        internal override void FillWithStructEquivalent(in ScannerStatusExtendedStruct structEquivalent)
        {
            // All seven fields are independent casts of the same kind, so the order of assignment
            // has no effect.
            ScanInProgress	    	= (OptionalStatus)structEquivalent.bScanInProgress;
            EjectInProgress 		= (OptionalStatus)structEquivalent.bEjectInProgress;
            RetractInProgress 		= (OptionalStatus)structEquivalent.bRetractInProgress;
            CalibrationInProgress 	= (OptionalStatus)structEquivalent.bCalibrationInProgress;
            ErrorShortTicket 		= (OptionalStatus)structEquivalent.bErrorShortTicket;
            ErrorLongTicket 		= (OptionalStatus)structEquivalent.bErrorLongTicket;
            ErrorPitTickle 			= (OptionalStatus)structEquivalent.bErrorPitTickle;
        }

        /// <summary>
        /// Emits one "Name = value" line per status property, each ending in a newline, for
        /// diagnostics only.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // An OptionalStatus value with no matching member prints as its number rather than a
            // name.
            stringBuilder.AppendLine($"ScanInProgress = {ScanInProgress}");
            stringBuilder.AppendLine($"EjectInProgress = {EjectInProgress}");
            stringBuilder.AppendLine($"RetractInProgress = {RetractInProgress}");
            stringBuilder.AppendLine($"CalibrationInProgress = {CalibrationInProgress}");
            stringBuilder.AppendLine($"ErrorShortTicket = {ErrorShortTicket}");
            stringBuilder.AppendLine($"ErrorLongTicket = {ErrorLongTicket}");
            stringBuilder.AppendLine($"ErrorPitTickle = {ErrorPitTickle}");

            return stringBuilder.ToString();
        }
        #endregion
        #endregion

    }
}
