/*
 * Exposes seven status values from a native ScannerStatusExtendedStruct, each cast to
 * OptionalStatus. Four cover operations in progress (scan, eject, retract, calibration) and three
 * cover error conditions. FillWithStructEquivalent is the only place they are set, and ToString
 * prints each one as name = value on its own line. A raw value with no matching OptionalStatus
 * member is kept and printed as its number.
 */
using System.Text;
using ChameleonCSharpWrapper.Exceptions;

namespace ChameleonCSharpWrapper;

public class ScannerStatusExtended: BaseChameleonInputOutput<ScannerStatusExtendedStruct>
{
    public OptionalStatus ScanInProgress {get; private set; }
    public OptionalStatus EjectInProgress {get; private set; }
    public OptionalStatus RetractInProgress {get; private set; }
    public OptionalStatus CalibrationInProgress { get; private set; }
    public OptionalStatus ErrorShortTicket { get; private set; }
    public OptionalStatus ErrorLongTicket { get; private set; }
    public OptionalStatus ErrorPitTickle { get; private set; }

    internal override void FillWithStructEquivalent(in ScannerStatusExtendedStruct structEquivalent)
    {
        // The casts do not check the raw values, so whatever the struct holds passes through, and
        // OptionalStatus alone gives it meaning.
        ScanInProgress = (OptionalStatus)structEquivalent.bScanInProgress;
        EjectInProgress = (OptionalStatus)structEquivalent.bEjectInProgress;
        RetractInProgress = (OptionalStatus)structEquivalent.bRetractInProgress;
        CalibrationInProgress = (OptionalStatus)structEquivalent.bCalibrationInProgress;
        ErrorShortTicket = (OptionalStatus)structEquivalent.bErrorShortTicket;
        ErrorLongTicket = (OptionalStatus)structEquivalent.bErrorLongTicket;
        ErrorPitTickle = (OptionalStatus)structEquivalent.bErrorPitTickle;
    }

    /// <summary>
    /// Lines follow the property order, and each one ends with a newline.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine($"ScanInProgress = {ScanInProgress}");
        stringBuilder.AppendLine($"EjectInProgress = {EjectInProgress}");
        stringBuilder.AppendLine($"RetractInProgress = {RetractInProgress}");
        stringBuilder.AppendLine($"CalibrationInProgress = {CalibrationInProgress}");
        stringBuilder.AppendLine($"ErrorShortTicket = {ErrorShortTicket}");
        stringBuilder.AppendLine($"ErrorLongTicket = {ErrorLongTicket}");
        stringBuilder.AppendLine($"ErrorPitTickle = {ErrorPitTickle}");

        return stringBuilder.ToString();
    }
}
