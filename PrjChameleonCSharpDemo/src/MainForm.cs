/*
 * Drives a Chameleon scanner from a Windows Forms window. It initializes the library, lists and
 * connects USB devices, runs single scans or a status-driven loop, shows images and decoder
 * output, and can brand a scanned form. Change handlers copy control settings into private fields,
 * and the SelectedScanParameters properties build every scan request from those fields.
 * ReinitLibrary runs at start-up and at each connect attempt, and it ends by refreshing the device
 * list. The nested LoopImplementation receives loop callbacks and calls back into the form,
 * marshalling control updates through Invoke. The single-scan handler performs the same log,
 * preview, decode and branding steps directly on the UI thread.
 */
using ChameleonCSharpWrapper;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Prj_ChameleonCSharpDemo
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Shared with the loop callbacks, which call updateImageLog through Invoke. Its LogPath
        /// seeds the log path box, and ReinitLibrary hands it the box text before initializing the
        /// library.
        /// </summary>
        public ImageLogger logger;

        // Log
        private eCuLogVerbosity SelectedLogVerbosity = eCuLogVerbosity.CU_LOG_DEFAULT;
        /// <summary>
        /// These three flags are copied from the log checkboxes and read only by LogWorkingParams.
        /// A change therefore takes effect at the next ReinitLibrary, which happens on the next
        /// connect attempt.
        /// </summary>
        private bool LogEnabledCheck = true;
        private bool LogImageCheck = true;
        private bool LogFeatureBackup = true;

        // distable decoder not available
        private bool bSoftwareDecoderNotAvailable = false;
        /// <summary>
        /// Set when Connect reports ErrorNullLicense, cleared before each connect attempt and on
        /// disconnect. Together with bSoftwareDecoderNotAvailable, which ReinitLibrary sets on a
        /// decoder license error and nothing here clears, it keeps the load-cards button disabled
        /// and the decoder feature out of the library.
        /// </summary>
        private bool bDeviceDecoderNotAvailable = false;
        /// <summary>
        /// Captured from a flag button right after InitializeComponent. The status handlers use it
        /// to restore the original green after showing OrangeRed, and updateVoidShow uses it to
        /// mark the active branding source.
        /// </summary>
        public Color GreenColor;

        /// <summary>
        /// Releases the GDI bitmap handle that updatePictureBox gets from Bitmap.GetHbitmap. Each
        /// preview update creates one such handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// While true, button_LoadCards_Click refuses to run. Only the disconnect branch of
        /// connect_button_Click sets it back to false.
        /// </summary>
        private bool bCardsLoaded = false;

        // Common
        private ChameleonDevice[] DiscoveredDevices = null;
        /// <summary>
        /// The device that connect, scan, status, CMC7 and upgrade act on. It is set from the list
        /// selection, or by RefreshDeviceList when exactly one device is found. Disconnect does not
        /// clear it, so later checks test IsConnected as well as null.
        /// </summary>
        private ChameleonDevice SelectedDevice = null;
        /// <summary>
        /// Filled by after_connect_updateData and set to null whenever the device is not connected
        /// at the end of connect_button_Click. While it is null, the branding checks fall back to
        /// the checkbox alone. While it is set, a VoidPrinterWidthDots of zero or less turns
        /// branding off.
        /// </summary>
        private ScannerCapabilities DeviceCapabilities = null;
        /// <summary>
        /// Created only by button_LoadCards_Click and dropped on disconnect. When it is null, scans
        /// and the loop skip decoding and field-based branding.
        /// </summary>
        private ChameleonDecoder DeviceDecoder = null;
        /// <summary>
        /// Non-null while a loop runs. connect_button_Click refuses to connect or disconnect while
        /// it is set, and button_StartLoop_Click uses it to choose between starting and stopping.
        /// </summary>
        private LoopImplementation LoopDevice = null;

        // Device params
        private ScanSide SelectedScanSide = ScanSide.SIDE_ONLY_BACK;
        /// <summary>
        /// These fields mirror the scanner tab and are read each time a ScanParameters is built.
        /// Their initial values need not match the combos, because the constructor aligns only the
        /// resolution combo explicitly.
        /// </summary>
        private ImageResolution ScanResolution = ImageResolution.IR_300;
        public ImageFileFormat SelectedFileFormat = ImageFileFormat.IFF_PNG;
        public FormStanding SelectedFormStanding = FormStanding.FS_MOVE_FRONT;
        /// <summary>
        /// Copied from a spinner that starts at 80, and passed as a uint into every scan request.
        /// </summary>
        private int JPEGQuality = 80;
        public RAWBitDepth SelectedColorDepth = RAWBitDepth.GREYSCALE_8BIT;
        private ImageChannel SelectedColorChannel = ImageChannel.NIP_C_GREY;
        /// <summary>
        /// No control changes this value, so every scan request carries brightness 0.
        /// </summary>
        private int SelectedBrightness = 0;
        /// <summary>
        /// The three skew and deskew flags are flipped on every CheckedChanged rather than read
        /// from their checkboxes. They stay correct only while they start equal to the checkboxes'
        /// unchecked state.
        /// </summary>
        private bool SelectedCropDeskew = false;
        private bool SelectedPaperSkewDetection = false;
        private bool SelectedHardwareDeskew = false;
        private DoubleSheetDetectOpt SelectedDoubleSheetDetectOption = DoubleSheetDetectOpt.Undefined;
        private PaperHeldBackDetectionOpt SelectedPaperHeldBackDetection = PaperHeldBackDetectionOpt.BackUnchanged;

        // LoopParam
        private int PollingStatusTime = 25;
        /// <summary>
        /// Together with PollingStatusTime, these are copied from spinners with a 0 to 10000 range.
        /// They are read only when a loop starts, where they are cast to uint for CHLoopParams.
        /// </summary>
        private int PaperMinTimeFree = 50;
        private int PaperMinTimeCover = 50;

        // Void
        private byte[] voidPrn = null;

        // Json
        public JObject JsonCompare = null;

        // Decoder
        private static readonly CcgDecodeData DecodeKind = new CcgDecodeData(eCcgDecodeType.eCcgDecodeType_Marker);

        /// <summary>
        /// The logger is created first so its LogPath can seed the path box. ReinitLibrary runs
        /// last because it reads the log path box and the verbosity, and it fills the device list,
        /// all of which need the controls and bindings set up above.
        /// </summary>
        public MainForm()
        {
            logger = new ImageLogger();
            // Every control access below depends on this call, including reading the flag button's
            // colour into GreenColor.
            InitializeComponent();

            GreenColor = button_HWErrorFlag.BackColor;

            // Each combo lists the keys of a TypeConverter string-to-enum map. The change handlers
            // look the shown text back up in the same map, so the displayed strings must stay
            // identical to those keys.
            this.comboBox_ImageType.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToImageFileFormat.Keys.ToList<string>()), null));
            this.comboBox_Move.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToFormStanding.Keys.ToList<string>()), null));
            this.comboBox_Side.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToScanSide.Keys.ToList<string>()), null));

            // Resolution and verbosity keep their key lists in locals so the loops below can map
            // an index back to its enum value.
            BindingSource bsResolution = new BindingSource();
            var resolutionKeyList = new System.Collections.Generic.List<string>(TypeConverter.StringToImageResolution.Keys.ToList<string>());
            bsResolution.DataSource = (resolutionKeyList);
            this.comboBox_Resolution.DataSource = bsResolution;
            // The entry mapped to IR_300 is searched for rather than assumed to be at a fixed
            // position. This keeps the combo in step with ScanResolution's default. If no key maps
            // to IR_300, the default selection stays.
            for (int i = 0; i < resolutionKeyList.Count(); i++)
                if (TypeConverter.StringToImageResolution[resolutionKeyList[i]] == ImageResolution.IR_300)
                    this.comboBox_Resolution.SelectedIndex = i;

            this.comboBox_Depth.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToRAWBitDepth.Keys.ToList<string>()), null));
            this.comboBox_Channel.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToImageChannel.Keys.ToList<string>()), null));
            this.comboBox_DoubleSheet.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToDoubleSheetDetectOpt.Keys.ToList<string>()), null));
            this.comboBox_PaperHeld.DataSource = (new BindingSource(new System.Collections.Generic.List<string>(TypeConverter.StringToPaperHeldBackDetectionOpt.Keys.ToList<string>()), null));

            BindingSource bsVerbosity = new BindingSource();
            var verbosityKeyList = new System.Collections.Generic.List<string>(TypeConverter.StringToLogVerbosity.Keys.ToList<string>());
            bsVerbosity.DataSource = (verbosityKeyList);
            this.comboBox_Verbosity.DataSource = bsVerbosity;
            // Same search for CU_LOG_DEFAULT, keeping the combo in step with SelectedLogVerbosity.
            for (int i = 0; i < verbosityKeyList.Count(); i++)
                if (TypeConverter.StringToLogVerbosity[verbosityKeyList[i]] == eCuLogVerbosity.CU_LOG_DEFAULT)
                    this.comboBox_Verbosity.SelectedIndex = i;

            // Shows the logger's starting folder. ReinitLibrary later passes whatever text this
            // box holds to logger.UpdateLogPath.
            this.textBox_LogPath.Text = logger.LogPath;

            // bDeviceDecoderNotAvailable is still false here, so the decoder feature is requested
            // unless the software license check turns it off.
            ReinitLibrary(bDeviceDecoderNotAvailable);
        }

        /// <summary>
        /// Blanks every device-info field that after_connect_updateData fills, plus the CMC7 box,
        /// then clears results and previews. This runs after disconnect so nothing from the last
        /// device stays visible.
        /// </summary>
        private void Clean()
        {
            textBox_MaxPaperSize.Text = "";
            textBox_CisUp.Text = "";
            textBox_CisDown.Text = "";
            textBox_DoubleSheetCheck.Text = "";
            textBox_PaperHeldBack.Text = "";
            textBox_Motor.Text = "";
            textBox_CoverOpenSensor.Text = "";
            textBox_HWDeskewSupport.Text = "";
            textBox_FirmwareRelease.Text = "";
            textBox_HardwareRelease.Text = "";
            textBox_ScannerModel.Text = "";
            textBox_DeviceID.Text = "";
            textBox_VoidRes.Text = "";
            textBox_CMC7.Text = "";

            clearShowOutput();
        }

        // Device management

        private void available_devices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any index outside DiscoveredDevices, including -1 for no selection, leaves
            // SelectedDevice unchanged.
            int idx = available_devices.SelectedIndex;
            if (idx >= DiscoveredDevices.Length || idx < 0)
                return;

            SelectedDevice = DiscoveredDevices[idx];
        }

        private void refresh_device_button_Click(object sender, EventArgs e)
        {
            RefreshDeviceList();
        }

        private bool RefreshDeviceList()
        {
            // A connected device blocks the refresh. Because ReinitLibrary ends with this call, it
            // also reports failure in that state.
            if (SelectedDevice != null && SelectedDevice.IsConnected)
            {
                MessageBox.Show("Disconnect Before Scanning for available devices", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // An error result keeps the previous list and DiscoveredDevices as they were and shows
            // the error.
            var res = Chameleon.GetAvailableDevices(eCommunicationPort.USB, 10, 5);
            if (res.Result != CuResult.Success)
            {
                ShowErrorIfNotOK(res.Result);
                return false;
            }

            DiscoveredDevices = res.Value;
            available_devices.Items.Clear();
            foreach (var dev in DiscoveredDevices)
            {
                // List rows follow the array order, so a row index is also the DiscoveredDevices
                // index that the selection handler uses.
                available_devices.Items.Add(dev.ScannerDeviceData.DeviceModel.ToString() + " " + dev.DeviceID.ToString());
            }

            // A single device is selected automatically. With several devices, SelectedDevice
            // keeps its earlier value until the user picks a row.
            if (available_devices.Items.Count == 1)
            {
                available_devices.SetSelected(0, true);
                SelectedDevice = DiscoveredDevices[0];
            }

            return true;
        }

        /// <summary>
        /// Resets the selection, the array and the list, under the same connected-device guard as
        /// RefreshDeviceList.
        /// </summary>
        private bool clearDeviceList()
        {
            if (SelectedDevice != null && SelectedDevice.IsConnected)
            {
                MessageBox.Show("Disconnect Before Clearing the device list", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            SelectedDevice = null;
            DiscoveredDevices = null;
            available_devices.Items.Clear();

            return true;
        }

        /// <summary>
        /// Toggles the connection of SelectedDevice. A connect attempt first reinitializes the
        /// library, then retries once with the decoder disabled if the device reports no license. A
        /// disconnect resets the decoder, the cards state and the info fields. Both directions are
        /// refused while a loop runs.
        /// </summary>
        private void connect_button_Click(object sender, EventArgs e)
        {
            if (LoopDevice != null)
            {
                MessageBox.Show("Stop the loop before disconnecting", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (SelectedDevice == null)
            {
                MessageBox.Show("No Device Selected", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!SelectedDevice.IsConnected)
            {
                // Cleared before each attempt so that a license failure on an earlier connection
                // does not disable the decoder for this one.
                bDeviceDecoderNotAvailable = false;
                // Reinitializing also refreshes the device list. If exactly one device is found,
                // SelectedDevice becomes that new entry before Connect is called.
                if (!ReinitLibrary(bDeviceDecoderNotAvailable))
                    return;
                var res = SelectedDevice.Connect();
                // ErrorNullLicense leads to exactly one retry. The library is reinitialized
                // without the decoder feature and Connect is called again, and the retry's result
                // goes to the shared error check below.
                if (res == CuResult.ErrorNullLicense)
                {
                    MessageBox.Show("Device has no decoding license: DECODER NOT AVAILABLE", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    bDeviceDecoderNotAvailable = true;
                    if (!ReinitLibrary(bDeviceDecoderNotAvailable))
                        return;
                    res = SelectedDevice.Connect();
                }
                // Shows the error on failure. The UI below changes only on Success.
                ShowErrorIfNotOK(res);
                if (res == CuResult.Success)
                {
                    connect_button.Text = "Disconnect";
                    connect_button.BackColor = Color.OrangeRed;
                    // Device info and capabilities are read before the command buttons are
                    // enabled. The CMC7 state set from capabilities survives, because
                    // enable_DeviceCmd_onconnect(true) leaves that button alone.
                    after_connect_updateData();
                    available_devices.Enabled = false;
                    enable_DeviceCmd_onconnect(true);
                    enable_DeviceList(false);
                    // The log controls are locked while connected, since log settings reach the
                    // library only at the next ReinitLibrary.
                    enable_Log(false);
                }
            }
            else
            {
                // The Disconnect result is not checked; the UI returns to the disconnected state
                // in any case.
                SelectedDevice.Disconnect();
                connect_button.Text = "Connect";
                connect_button.BackColor = Color.LimeGreen;
                Clean();
                // Dropping the decoder here, and clearing bCardsLoaded below, lets the next
                // connection load cards and params again.
                DeviceDecoder = null;

                available_devices.Enabled = true;
                button_LoadCards.BackColor = Color.Ivory;
                button_LoadCards.Text = "ENABLE DECODER\nLOAD CARDS\nLOAD PARAMS";
                enable_DeviceCmd_onconnect(false);
                enable_DeviceList(true);
                enable_Log(true);
                bCardsLoaded = false;
                bDeviceDecoderNotAvailable = false;
            }

            // Covers both a failed connect and a disconnect, so the branding checks stop using the
            // old device's void printer width.
            if (!SelectedDevice.IsConnected)
                DeviceCapabilities = null;

            // Re-evaluates the branding controls against DeviceCapabilities as it now stands.
            updateVoidShow(true);
            return;
        }

        // Loop cmds

        private void button_StartLoop_Click(object sender, EventArgs e)
        {
            // One button both starts and stops the loop. Starting checks the connection and the
            // scan sides, builds the LoopImplementation, sets the loop timings, and then starts
            // the loop. Any failure sets LoopDevice back to null, so the button keeps its start
            // state.
            if (SelectedDevice == null || !SelectedDevice.IsConnected)
            {
                MessageBox.Show("Connect to a device before running the loop", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (LoopDevice == null)
            {
                clearShowOutput();
                if (!checkParameters()) return;

                // The handler captures the current DeviceDecoder. Card loading is disabled while
                // the loop runs, so that decoder stays in use for the whole loop.
                LoopDevice = new LoopImplementation(DeviceDecoder, SelectedDevice, this);

                // Example: with the spinner defaults, the loop gets polling 25 ms, paper free 50
                // ms and paper cover 50 ms.
                var loopParam = new CHLoopParams(((uint)PollingStatusTime), ((uint)PaperMinTimeFree), ((uint)PaperMinTimeCover));
                // SetLoopParameters is a static LoopHandler call made before StartLoop, so the
                // timings apply to the loop about to start.
                var setParamsRes = LoopHandler.SetLoopParameters(loopParam);
                if (setParamsRes != CuResult.Success)
                {
                    MessageBox.Show("Set loop parameter returned an error: " + setParamsRes, "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    LoopDevice = null;
                }
                else
                {
                    // The loop always scans with FormStanding.FS_MOVE_BACK, so the form is held for
                    // possible branding. OnScanChange then returns the user's chosen MoveMode.
                    var startLoopRet = LoopDevice.StartLoop(SelectedScanParametersWithHold);
                    if (startLoopRet == CuResult.Success)
                    {
                        button_StartLoop.Text = "STOP LOOP";
                        button_StartLoop.BackColor = Color.OrangeRed;
                        // For the duration of the loop, scan settings, single scan and card
                        // loading are locked and the branding controls are disabled. The stop
                        // branch below reverses each of these.
                        enable_ScanParameters(false);
                        enable_DeviceCmd_onloop(false);
                        updateVoidShow(false);
                    }
                    else
                    {
                        LoopDevice = null;
                        MessageBox.Show("Loop did not start with error: " + startLoopRet, "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // The StopLoop result is not checked; the form always returns to its idle state.
                LoopDevice.StopLoop();
                button_StartLoop.Text = "START LOOP";
                button_StartLoop.BackColor = Color.Ivory;
                LoopDevice = null;
                enable_ScanParameters(true);
                enable_DeviceCmd_onloop(true);
                updateVoidShow(true);
            }
        }

        /// <summary>
        /// Bridges the library's loop callbacks to the form. It keeps the decoder and device given
        /// at loop start and reads the form's move setting and branding controls at each callback.
        /// It reaches controls only through Invoke, except for its message boxes.
        /// </summary>
        private class LoopImplementation : LoopHandler
        {
            private ChameleonDecoder ConnectedDecoder;
            private ChameleonDevice ConnectedDevice;
            private MainForm Parent;

            /// <summary>
            /// Translates the user's FormStanding into the move mode that is returned to the loop
            /// after each scan: FS_MOVE_FRONT ejects, FS_MOVE_BACK retracts, and FS_HOLD_TIGHT
            /// leaves the form in place.
            /// </summary>
            private eCHMoveMode MoveMode
            {
                get
                {
                    switch (Parent.SelectedFormStanding)
                    {
                        case FormStanding.FS_MOVE_FRONT: return eCHMoveMode.EJECT;
                        case FormStanding.FS_MOVE_BACK: return eCHMoveMode.RETRACT;
                        case FormStanding.FS_HOLD_TIGHT: return eCHMoveMode.NO_MOVE;
                    }
                    throw new ArgumentOutOfRangeException(nameof(MoveMode), $"Not expected {nameof(eCHMoveMode)} value: {MoveMode}");
                }
            }

            /// <summary>
            /// The base class is bound to the device through its DeviceID.
            /// </summary>
            public LoopImplementation(ChameleonDecoder decoder, ChameleonDevice device, MainForm parent) : base(device.DeviceID)
            {
                ConnectedDecoder = decoder;
                ConnectedDevice = device;
                Parent = parent;
            }

            /// <summary>
            /// Only PRESENT requests a scan; every other paper status returns NO_SCAN.
            /// </summary>
            public override eCHScanMode OnPaperChange(eCHPaperStatus paperStatus)
            {
                eCHScanMode nextMode = eCHScanMode.NO_SCAN;
                if (paperStatus == eCHPaperStatus.PRESENT)
                {
                    // Clears the previous results before requesting the scan, so the previews and
                    // text boxes show only the upcoming document's data.
                    this.Parent.Invoke(new Action(() =>
                    {
                        this.Parent.clearShowOutput();
                    }));
                    nextMode = eCHScanMode.SCAN;
                    // The paper-present indicator turns OrangeRed, then returns to GreenColor
                    // through a one-second Task.Delay continuation. Each PRESENT event starts its
                    // own timer.
                    this.Parent.button_PaperPresent.Invoke(new Action(() =>
                    {
                        this.Parent.button_PaperPresent.BackColor = Color.OrangeRed;
                    }));
                    Task.Delay(1000).ContinueWith(_ =>
                    {
                        this.Parent.button_PaperPresent.Invoke(new Action(() =>
                        {
                            this.Parent.button_PaperPresent.BackColor = this.Parent.GreenColor;
                        }));
                    });
                }
                return nextMode;
            }

            /// <summary>
            /// Runs after each loop scan. On success it fetches the images, logs and previews them,
            /// decodes and compares JSON when a decoder exists, and brands if branding is enabled.
            /// Every path, failures included, returns MoveMode, so the form still leaves the
            /// scanner as the user chose.
            /// </summary>
            public override eCHMoveMode OnScanChange(CuResult returnCode, CHDeviceHwStatus hardwareStatus)
            {
                if (returnCode != CuResult.Success)
                    return MoveMode;

                var scanImagesRet = ConnectedDevice.GetLastScannerImages();
                // A failed image fetch skips logging, preview, decoding and branding for this
                // document.
                if (scanImagesRet.Result != CuResult.Success)
                    return MoveMode;

                // UpdateImages
                var outImages = scanImagesRet.Value;
                // Images are logged before the empty-buffer check, so a scan whose two buffers are
                // both empty still reaches the logger.
                this.Parent.Invoke(new Action(() =>
                {
                    this.Parent.logger.updateImageLog(outImages);
                }));

                // Update image preview
                if (outImages.SideA.BufferSize == 0 && outImages.SideB.BufferSize == 0)
                {
                    // With both sides empty there is nothing to preview or decode, so the loop
                    // just continues with MoveMode.
                    MessageBox.Show("Unsupported Image Format", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return MoveMode;
                }
                this.Parent.Invoke(new Action(() =>
                {
                    this.Parent.updateImagePreview(outImages);
                }));

                // Decode
                Maybe<CcgDecodeResult> lastImageDecoder = null;
                if (ConnectedDecoder != null)
                {
                    this.Parent.label_Output.Invoke(new Action(() =>
                    {
                        this.Parent.label_Output.Text = "Decoder result";
                    }));

                    // Decoding works on the library's last image rather than on outImages, with
                    // the shared marker-type DecodeKind.
                    lastImageDecoder = ConnectedDecoder.DecodeLastImage(DecodeKind);
                    if (lastImageDecoder.Result != CuResult.Success)
                    {
                        this.Parent.textBox_Output.Invoke(new Action(() =>
                        {
                            this.Parent.textBox_Output.Text = $"Decoder Error = {lastImageDecoder.Result}";
                        }));
                    }
                    else if (lastImageDecoder.Data.ReturnCode != 0)
                    {
                        // A successful call can still carry a nonzero decoder ReturnCode, which is
                        // shown the same way as a call error.
                        this.Parent.textBox_Output.Invoke(new Action(() =>
                        {
                            this.Parent.textBox_Output.Text = $"Decoder Error = {lastImageDecoder.Data.ReturnCode}";
                        }));
                    }
                    else
                    {
                        this.Parent.textBox_Output.Invoke(new Action(() =>
                        {
                            this.Parent.textBox_Output.Text = JSONUtils.PrettyPrintJSON(lastImageDecoder.Data.Data);
                        }));

                        if (Parent.JsonCompare != null)
                        {
                            // The fresh result goes through the same RemoveKeysJSON as the
                            // reference loaded in button_Json_Click, so the keys removed there
                            // cannot cause a mismatch.
                            var jsonResult = JObject.Parse(lastImageDecoder.Data.Data);
                            JSONUtils.RemoveKeysJSON(ref jsonResult);
                            if (!JToken.DeepEquals(Parent.JsonCompare, jsonResult))
                                MessageBox.Show("Json compare error: different result", "Compare Json", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }

                // Void
                if (Parent.getVoidActive())
                {
                    // A non-Success starting value, replaced only if a void is sent.
                    CuResult voidResult = CuResult.CheckFwBadVersionProtocol;
                    // retrieveHeight means a usable height is ready. It is true for the fixed
                    // spinner height, and field mode sets it to false until the field is found in
                    // the decoder result.
                    bool retrieveHeight = true;
                    // In fixed mode the height comes from the branding spinner, which ranges from
                    // 0 to 10000 and defaults to 200.
                    uint Height = (uint)(Parent.numericUpDown_VoidY.Value);
                    if (Parent.getVoidActiveField())
                    {
                        retrieveHeight = false;
                        if (ConnectedDecoder == null)
                            MessageBox.Show("Branding Error : void Field not possible without decoder", "Branding not possible", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else if (lastImageDecoder == null || lastImageDecoder.Result != CuResult.Success)
                            MessageBox.Show("Branding Error : no result found in image", "Branding not possible", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                        {
                            string voidField = Parent.textBox_VoidField.Text;
                            var FieldPosition = ChameleonDecoder.ExtractFieldPosition(lastImageDecoder.Data.Data, voidField);
                            if (FieldPosition.Result != CuResult.Success)
                                MessageBox.Show("Branding Error : field \"" + voidField + "\" not found in decoder result", "Branding not possible", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            else
                            {
                                retrieveHeight = true;
                                // The field's VoidTop replaces the spinner height. Example: a
                                // field found with VoidTop 350 brands at 350, whatever the spinner
                                // shows.
                                Height = (uint)(FieldPosition.Value.VoidTop);
                            }
                        }
                    }
                    if (retrieveHeight)
                    {
                        // Branding goes through the loop base class's VoidAfterScan with
                        // FS_MOVE_BACK, the same standing the held scan used. The MoveMode
                        // returned afterwards still decides the final movement.
                        voidResult = VoidAfterScan(new VoidData(Parent.voidPrn), Height, FormStanding.FS_MOVE_BACK, 52);
                        MainForm.ShowErrorIfNotOK(voidResult);
                    }
                }
                return MoveMode;
            }

            /// <summary>
            /// Repaints the three status indicators on every status report. Any nonzero flag shows
            /// OrangeRed and zero restores GreenColor, so an indicator clears as soon as the device
            /// stops reporting its condition.
            /// </summary>
            public override void OnStatusChange(CHDeviceHwStatus hardwareStatus)
            {
                if (hardwareStatus.HardwareErrorFlag != 0)
                {
                    this.Parent.button_HWErrorFlag.Invoke(new Action(() =>
                    {
                        this.Parent.button_HWErrorFlag.BackColor = Color.OrangeRed;
                    }));
                }
                else
                {
                    this.Parent.button_HWErrorFlag.Invoke(new Action(() =>
                    {
                        this.Parent.button_HWErrorFlag.BackColor = this.Parent.GreenColor;
                    }));
                }

                if (hardwareStatus.PaperJammedFlag != 0)
                {
                    this.Parent.button_PaperJammedFlag.Invoke(new Action(() =>
                    {
                        this.Parent.button_PaperJammedFlag.BackColor = Color.OrangeRed;
                    }));
                }
                else
                {
                    this.Parent.button_PaperJammedFlag.Invoke(new Action(() =>
                    {
                        this.Parent.button_PaperJammedFlag.BackColor = this.Parent.GreenColor;
                    }));
                }

                if (hardwareStatus.CoverOpenFlag != 0)
                {
                    this.Parent.button_CoverOpenFlag.Invoke(new Action(() =>
                    {
                        this.Parent.button_CoverOpenFlag.BackColor = Color.OrangeRed;
                    }));
                }
                else
                {
                    this.Parent.button_CoverOpenFlag.Invoke(new Action(() =>
                    {
                        this.Parent.button_CoverOpenFlag.BackColor = this.Parent.GreenColor;
                    }));
                }
            }
        }

        //  Return data helpers

        private void after_connect_updateData()
        {
            // Fills the info tab after a successful connect. Each release query falls back to
            // "Unavailable" on its own. A failed capability query marks every capability field
            // unavailable, clears DeviceCapabilities and disables CMC7.
            var firmwareRelease = SelectedDevice.GetFirmwareRelease(512);
            if (firmwareRelease.Result == CuResult.Success)
            {
                textBox_FirmwareRelease.Text = firmwareRelease.Value;
            }
            else
            {
                textBox_FirmwareRelease.Text = "Unavailable";
            }

            var hardwareRelease = SelectedDevice.GetHardwareRelease(512);
            if (hardwareRelease.Result == CuResult.Success)
            {
                textBox_HardwareRelease.Text = hardwareRelease.Value;
            }
            else
            {
                textBox_HardwareRelease.Text = "Unavailable";
            }

            var modelRelease = SelectedDevice.GetModelRelease(512);
            if (modelRelease.Result == CuResult.Success)
            {
                textBox_ScannerModel.Text = modelRelease.Value;
            }
            else
            {
                textBox_ScannerModel.Text = "Unavailable";
            }

            textBox_DeviceID.Text = SelectedDevice.DeviceID.ToString();

            var caps = SelectedDevice.GetScanCapabilities();
            if (caps.Result != CuResult.Success)
            {
                DeviceCapabilities = null;
                textBox_MaxPaperSize.Text = "Unavailable";
                textBox_CisUp.Text = "Unavailable";
                textBox_CisDown.Text = "Unavailable";
                textBox_DoubleSheetCheck.Text = "Unavailable";
                textBox_PaperHeldBack.Text = "Unavailable";
                textBox_Motor.Text = "Unavailable";
                textBox_CoverOpenSensor.Text = "Unavailable";
                textBox_HWDeskewSupport.Text = "Unavailable";
                textBox_VoidRes.Text = "Unavailable";
                button_CMC7.Enabled = false;
            }
            else
            {
                // Kept for the branding checks, which read VoidPrinterWidthDots from it.
                DeviceCapabilities = caps.Data;
                textBox_MaxPaperSize.Text = DeviceCapabilities.PaperMaxSize.ToString();
                textBox_CisUp.Text = DeviceCapabilities.CisUp.ToString();
                textBox_CisDown.Text = DeviceCapabilities.CisDown.ToString();
                textBox_DoubleSheetCheck.Text = DeviceCapabilities.DoubleSheetSensor.ToString();
                textBox_PaperHeldBack.Text = DeviceCapabilities.PaperHeldBackCap.ToString();
                textBox_Motor.Text = DeviceCapabilities.DoubleMotor.ToString();
                textBox_CoverOpenSensor.Text = DeviceCapabilities.CoverOpenSensor.ToString();
                textBox_HWDeskewSupport.Text = DeviceCapabilities.HardwareDeskewingSupported.ToString();
                textBox_VoidRes.Text = DeviceCapabilities.VoidPrinterWidthDots.ToString();
                // The CMC7 button follows the reader capability, and
                // enable_DeviceCmd_onconnect(true) does not change it afterwards.
                button_CMC7.Enabled = DeviceCapabilities.MICRDataCMC7Reader;
            }
        }

        // UI SelectedIndex mangement

        private void comboBox_ImageType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The shown text is used as a key. The JPEG quality spinner is enabled only for
            // formats whose key contains "JPEG".
            string imageFileFormatString = comboBox_ImageType.Text;
            SelectedFileFormat = TypeConverter.StringToImageFileFormat[imageFileFormatString];
            numericUpDown_JPEGQuality.Enabled = imageFileFormatString.Contains("JPEG");
        }

        private void comboBox_Move_SelectedIndexChanged(object sender, EventArgs e)
        {
            string moveString = comboBox_Move.Text;
            SelectedFormStanding = TypeConverter.StringToFormStanding[moveString];
        }

        private void comboBox_Side_SelectedIndexChanged(object sender, EventArgs e)
        {
            string scanSideString = comboBox_Side.Text;
            SelectedScanSide = TypeConverter.StringToScanSide[scanSideString];
        }

        private void comboBox_Resolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            string imageResolutionString = comboBox_Resolution.Text;
            ScanResolution = TypeConverter.StringToImageResolution[imageResolutionString];
        }

        private void comboBox_Depth_SelectedIndexChanged(object sender, EventArgs e)
        {
            string colorDepthString = comboBox_Depth.Text;
            SelectedColorDepth = TypeConverter.StringToRAWBitDepth[colorDepthString];
        }

        private void comboBox_Channel_SelectedIndexChanged(object sender, EventArgs e)
        {
            string colorChannelString = comboBox_Channel.Text;
            SelectedColorChannel = TypeConverter.StringToImageChannel[colorChannelString];
        }

        private void comboBox_DoubleSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            string doubleSheetString = comboBox_DoubleSheet.Text;
            SelectedDoubleSheetDetectOption = TypeConverter.StringToDoubleSheetDetectOpt[doubleSheetString];
        }

        private void comboBox_PaperHeld_SelectedIndexChanged(object sender, EventArgs e)
        {
            string paperHeldBackString = comboBox_PaperHeld.Text;
            SelectedPaperHeldBackDetection = TypeConverter.StringToPaperHeldBackDetectionOpt[paperHeldBackString];
        }

        private void comboBox_Verbosity_SelectedIndexChanged(object sender, EventArgs e)
        {
            string verbosityString = comboBox_Verbosity.Text;
            // The chosen verbosity reaches the library only at the next ReinitLibrary.
            SelectedLogVerbosity = TypeConverter.StringToLogVerbosity[verbosityString];
        }

        private void numericUpDown_JPEGQuality_ValueChanged(object sender, EventArgs e)
        {
            JPEGQuality = (int)numericUpDown_JPEGQuality.Value;
        }

        private void checkBox_CropDeskew_CheckedChanged(object sender, EventArgs e)
        {
            // Flipped instead of read from the checkbox. The checkbox starts unchecked and the
            // field starts false, so each change event keeps them equal.
            SelectedCropDeskew = !SelectedCropDeskew;
            return;
        }

        private void checkBox_PaperSkewDetection_CheckedChanged(object sender, EventArgs e)
        {
            SelectedPaperSkewDetection = !SelectedPaperSkewDetection;
            return;
        }

        private void checkBox_HardwareDeskew_CheckedChanged(object sender, EventArgs e)
        {
            SelectedHardwareDeskew = !SelectedHardwareDeskew;
            return;
        }

        // Clear pictureBox

        private void clearPictureBox(PictureBox picture)
        {
            // Disposes the shown image, forces a garbage collection and waits for pending
            // finalizers, then detaches the image. Exceptions are caught and ignored, so a failed
            // clear does not interrupt the caller.
            try
            {
                if (picture.Image != null)
                {
                    picture.Image.Dispose();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    picture.Image = null;
                }
            }
            catch (Exception)
            {
            }
        }

        // Update pictureBox

        private void updatePictureBox(PictureBox picture, Bitmap bmp)
        {
            if (picture == null)
                return;
            if (bmp == null)
                clearPictureBox(picture);
            else
            {
                // GetHbitmap makes a GDI handle. In both branches, FromHbitmap builds the
                // displayed Image from it and DeleteObject then releases the handle.
                IntPtr bmpImgHbmp = bmp.GetHbitmap();
                // Called from a non-UI thread, the assignment and refresh are marshalled onto the
                // form's thread; otherwise they run inline.
                if (picture.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        picture.Image = System.Drawing.Image.FromHbitmap(bmpImgHbmp);
                        DeleteObject(bmpImgHbmp);
                        picture.Refresh();
                        picture.Invalidate();
                    }));
                }
                else
                {
                    picture.Image = System.Drawing.Image.FromHbitmap(bmpImgHbmp);
                    DeleteObject(bmpImgHbmp);
                    picture.Refresh();
                    picture.Invalidate();
                }
            }
        }

        /// <summary>
        /// Converts each non-empty side with the current SelectedColorDepth and scales it to fit
        /// its preview box. When only one side exists, that side is brought forward; with both
        /// sides, the current radio choice stays.
        /// </summary>
        private void updateImagePreview(ScannerImages outImages)
        {
            Bitmap bmpA = null;
            Bitmap bmpB = null;
            if (outImages.SideA.BufferSize != 0)
            {
                bmpA = ImageConverter.GetBitmapFromBytes(outImages.SideA, SelectedColorDepth);
            }
            if (outImages.SideB.BufferSize != 0)
            {
                bmpB = ImageConverter.GetBitmapFromBytes(outImages.SideB, SelectedColorDepth);
            }

            if (bmpA != null)
            {
                // checkImageShape takes the box size and the image size and returns the size the
                // preview copy is scaled to.
                Size newSize = ImageConverter.checkImageShape(pictureBox_Preview_A.Size, bmpA.Size);
                updatePictureBox(pictureBox_Preview_A, new Bitmap(bmpA, newSize));
            }

            if (bmpB != null)
            {
                Size newSize = ImageConverter.checkImageShape(pictureBox_Preview_B.Size, bmpB.Size);
                updatePictureBox(pictureBox_Preview_B, new Bitmap(bmpB, newSize));
            }

            // Both preview boxes sit at the same spot. Setting a radio button fires its
            // CheckedChanged, which brings that side's box to the front.
            if (bmpB != null && bmpA == null)
            {
                radioButton_ShowB.Checked = true;
                radioButton_ShowA.Checked = false;
            }
            else if (bmpB == null && bmpA != null)
            {
                radioButton_ShowB.Checked = false;
                radioButton_ShowA.Checked = true;
            }
        }

        /// <summary>
        /// Resets the result label, the output and CMC7 text and both previews. Each control is
        /// refreshed so the cleared state paints before a synchronous scan starts.
        /// </summary>
        private void clearShowOutput()
        {
            label_Output.Text = "Result";
            label_Output.Refresh();
            textBox_Output.Text = "";
            textBox_Output.Refresh();
            textBox_CMC7.Text = "";
            textBox_CMC7.Refresh();
            clearPictureBox(pictureBox_Preview_A);
            clearPictureBox(pictureBox_Preview_B);
            pictureBox_Preview_A.Refresh();
            pictureBox_Preview_B.Refresh();
        }

        /// <summary>
        /// Capabilities are queried fresh each time. CisUp is required for side A, CisDown for side
        /// B, and both for SIDE_BACK_FRONT. With no device selected this returns true.
        /// </summary>
        private bool checkParameters()
        {
            if (SelectedDevice != null)
            {
                // Capabilities are queried again rather than taken from DeviceCapabilities. A
                // failed query both shows the error and cancels the scan or the loop start.
                var caps = SelectedDevice.GetScanCapabilities();
                ShowErrorIfNotOK(caps.Result);
                if (caps.Result != CuResult.Success)
                    return false;
                if (!caps.Value.CisUp && (SelectedScanSide == ScanSide.SIDE_ONLY_FRONT || SelectedScanSide == ScanSide.SIDE_BACK_FRONT))
                {
                    MessageBox.Show("Selected scan side A not supported by device", "Parameter Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (!caps.Value.CisDown && (SelectedScanSide == ScanSide.SIDE_ONLY_BACK || SelectedScanSide == ScanSide.SIDE_BACK_FRONT))
                {
                    MessageBox.Show("Selected scan side B not supported by device", "Parameter Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs one synchronous scan on the UI thread, in order: checks, scan, image fetch, log,
        /// preview, decode and optional branding.
        /// </summary>
        private void button_StartScan_Click(object sender, EventArgs e)
        {
            clearShowOutput();

            if (SelectedDevice == null)
            {
                MessageBox.Show("Select and connect to a device before running this operations", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!checkParameters()) return;

            // Branding controls are disabled while the scan and branding run, and each return path
            // below re-enables them.
            updateVoidShow(false);

            // With branding active, the form is held at the top so VoidTicket can print on it.
            // VoidTicket then receives the user's FormStanding to finish the movement.
            var scanRes = SelectedDevice.StartScanner(getVoidActive() ? SelectedScanParametersWithHold : SelectedScanParameters);
            ShowErrorIfNotOK(scanRes.Result);
            if (scanRes.Result != CuResult.Success)
            {
                updateVoidShow(true);
                return;
            }

            // Images are fetched in a separate call after StartScanner succeeds. A failure here
            // also restores the branding controls before returning.
            var scanImagesRet = SelectedDevice.GetLastScannerImages();
            ShowErrorIfNotOK(scanImagesRet.Result);
            if (scanImagesRet.Result != CuResult.Success)
            {
                updateVoidShow(true);
                return;
            }

            var outImages = scanImagesRet.Value;

            // Logging happens before the empty-buffer check, as it does in the loop.
            logger.updateImageLog(outImages);

            if (outImages.SideA.BufferSize == 0 && outImages.SideB.BufferSize == 0)
            {
                MessageBox.Show("Unsupported Image Format", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                updateVoidShow(true);
                return;
            }

            updateImagePreview(outImages);

            // Results management
            Maybe<CcgDecodeResult> lastImageDecoder = null;
            if (DeviceDecoder != null)
            {
                label_Output.Text = "Decoder result";
                lastImageDecoder = DeviceDecoder.DecodeLastImage(DecodeKind);
                if (lastImageDecoder.Result != CuResult.Success)
                {
                    textBox_Output.Text = $"Decoder Error = {lastImageDecoder.Result}";
                }
                else if (lastImageDecoder.Data.ReturnCode != 0)
                {
                    textBox_Output.Text = $"Decoder Error = {lastImageDecoder.Data.ReturnCode}";
                }
                else
                {
                    textBox_Output.Text = (JSONUtils.PrettyPrintJSON(lastImageDecoder.Data.Data));
                    if (JsonCompare != null)
                    {
                        var jsonResult = JObject.Parse(lastImageDecoder.Data.Data);
                        JSONUtils.RemoveKeysJSON(ref jsonResult);
                        if (!JToken.DeepEquals(JsonCompare, jsonResult))
                            MessageBox.Show("Json compare error: different result", "Compare Json", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                }
                // Paints the decoder text now, before the branding step runs.
                textBox_Output.Refresh();
            }

            // Void
            if (getVoidActive())
            {
                // Stays non-Success unless a VoidTicket call runs. The field path relies on this to
                // decide whether to move the form itself.
                CuResult voidResult = CuResult.CheckFwBadVersionProtocol;
                if (!getVoidActiveField())
                {
                    // Fixed mode: the spinner height is used, and VoidTicket receives the user's
                    // FormStanding, so it also performs the final movement.
                    uint Height = (uint)(numericUpDown_VoidY.Value);
                    voidResult = SelectedDevice.VoidTicket(new VoidData(voidPrn), Height, SelectedFormStanding, 52);
                    ShowErrorIfNotOK(voidResult);
                }
                else
                {
                    if (DeviceDecoder == null)
                        MessageBox.Show("Branding Error : void Field not possible without decoder", "Branding not possible", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else if (lastImageDecoder == null || lastImageDecoder.Result != CuResult.Success)
                        MessageBox.Show("Branding Error : no result found in image", "Branding not possible", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                    {
                        string voidField = textBox_VoidField.Text;
                        var FieldPosition = ChameleonDecoder.ExtractFieldPosition(lastImageDecoder.Data.Data, voidField);
                        if (FieldPosition.Result != CuResult.Success)
                            MessageBox.Show("Branding Error : field \"" + voidField + "\" not found in decoder result", "Branding not possible", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                        {
                            uint Height = (uint)(FieldPosition.Value.VoidTop);
                            voidResult = SelectedDevice.VoidTicket(new VoidData(voidPrn), Height, SelectedFormStanding, 52);
                            ShowErrorIfNotOK(voidResult);
                        }
                    }
                    // if void succeded, no need to move form
                    if (voidResult != CuResult.Success)
                    {
                        // When field branding did not happen, the form is moved here instead:
                        // FS_MOVE_FRONT moves it left, FS_HOLD_TIGHT holds it, and FS_MOVE_BACK
                        // needs no call because the held scan already used that standing.
                        switch (SelectedFormStanding)
                        {
                            case FormStanding.FS_MOVE_FRONT:
                                SelectedDevice.MoveForm(FormMovement.FM_MOVE_LEFT);
                                break;
                            case FormStanding.FS_HOLD_TIGHT:
                                SelectedDevice.MoveForm(FormMovement.Hold);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            updateVoidShow(true);
        }

        /// <summary>
        /// Shows the status object's ToString in the output box. This handler checks only that a
        /// device is selected and leaves the connection state to the library's result.
        /// </summary>
        private void button_GetStatus_Click(object sender, EventArgs e)
        {
            if (SelectedDevice == null)
            {
                MessageBox.Show("Select and connect to a device before running this operations", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var statusRes = SelectedDevice.GetStatus();
            ShowErrorIfNotOK(statusRes.Result);
            if (statusRes.Result != CuResult.Success)
                return;
            textBox_Output.Text = statusRes.Data.ToString();
            label_Output.Text = "Device status";
        }

        /// <summary>
        /// Runs two dialogs in sequence. The first picks a card folder, creates the decoder for
        /// SelectedDevice and loads the cards. The second offers a params file and appears only
        /// when the cards loaded. Cards can be loaded once per connection.
        /// </summary>
        private void button_LoadCards_Click(object sender, EventArgs e)
        {
            if (bCardsLoaded)
            {
                MessageBox.Show("Disconnect and reconnect device\n to load different cards or params", "Demo Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            FolderBrowserDialog dialogFolder = new FolderBrowserDialog();
            dialogFolder.Description = "SELECT XML FOLDER";
            string cardPath = "";
            using (dialogFolder)
            {
                var dialogFolderRes = dialogFolder.ShowDialog();
                // Cancelling, or an empty path, leaves bCardsLoaded false, so the params dialog is
                // skipped.
                if (dialogFolderRes == DialogResult.OK && !String.IsNullOrWhiteSpace(dialogFolder.SelectedPath))
                {
                    cardPath = dialogFolder.SelectedPath;
                    // The decoder is tied to the selected device's ID.
                    DeviceDecoder = new ChameleonDecoder(SelectedDevice.DeviceID);
                    CuResult res = DeviceDecoder.LoadCardsFromPath(cardPath);
                    if (res == CuResult.Success)
                    {
                        button_LoadCards.Text = "DECODER ENABLED";
                        button_LoadCards.BackColor = Color.LimeGreen;
                        bCardsLoaded = true;
                    }
                    else
                    {
                        // A failed load resets and drops the new decoder, so scans keep running
                        // without decoding and the button can be tried again.
                        DeviceDecoder.ResetCards();
                        DeviceDecoder = null;
                        MessageBox.Show("Decoder cannot load cards with error: " + res.ToString(), "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            if (bCardsLoaded)
            {
                OpenFileDialog dialogCfgFile = new OpenFileDialog();
                dialogCfgFile.Title = "SELECT PARAMS FILE";
                dialogCfgFile.Filter = "CFG Files|*.cfg";
                // The params dialog starts in the card folder's parent when that folder exists;
                // for example, a card folder ...\cards\xml opens the dialog in ...\cards.
                var parentCardPath = System.IO.Path.GetFullPath(cardPath + "\\..");
                if (System.IO.Directory.Exists(parentCardPath))
                {
                    dialogCfgFile.InitialDirectory = parentCardPath;
                }

                using (dialogCfgFile)
                {
                    var dialogCfgFileRes = dialogCfgFile.ShowDialog();
                    if (dialogCfgFileRes == DialogResult.OK && !String.IsNullOrWhiteSpace(dialogCfgFile.FileName))
                    {
                        var cfgPath = dialogCfgFile.FileName;
                        // A params failure only shows an error, and the decoder stays enabled with
                        // the cards already loaded. Cancelling this dialog also keeps the decoder
                        // as it is.
                        CuResult res = DeviceDecoder.DeviceParam_load(cfgPath);
                        if (res != CuResult.Success)
                        {
                            MessageBox.Show("Decoder cannot load params with error: " + res.ToString(), "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
            }
        }

        // Loop management

        private void numericUpDown_PollingStatusTime_ValueChanged(object sender, EventArgs e)
        {
            PollingStatusTime = (int)(numericUpDown_PollingStatusTime.Value);
        }

        private void numericUpDown_PaperMinTimeFree_ValueChanged(object sender, EventArgs e)
        {
            PaperMinTimeFree = (int)(numericUpDown_PaperMinTimeFree.Value);
        }

        private void numericUpDown_MinTimeCover_ValueChanged(object sender, EventArgs e)
        {
            PaperMinTimeCover = (int)(numericUpDown_MinTimeCover.Value);
        }

        // Log management

        private void checkBox_EnableLog_CheckedChanged(object sender, EventArgs e)
        {
            // The stored flag feeds LogWorkingParams. enable_Log receives the checkbox's own
            // Enabled state, so the dependent controls follow the new Checked value without
            // unlocking the group while connected.
            LogEnabledCheck = checkBox_EnableLog.Checked;
            enable_Log(checkBox_EnableLog.Enabled);
        }

        private void checkBox_LogImages_CheckedChanged(object sender, EventArgs e)
        {
            LogImageCheck = (checkBox_LogImages.Checked);
        }

        private void checkBox_LogBackup_CheckedChanged(object sender, EventArgs e)
        {
            LogFeatureBackup = (checkBox_LogBackup.Checked);
        }

        // Internal helpers

        private bool ReinitLibrary(bool bDisableDecoder)
        {
            // The library is deinitialized first so that changed features, verbosity and log path
            // apply. The scanner feature is always requested, and Decoder only when neither license flag
            // blocks it.
            Chameleon.DeInitLibrary();
            ChameleonFeatures cuFeatures = ChameleonFeatures.GetFeatures().AddFeatures(eChameleonFeatures.eChameleonFeatures_EnableScanner);
            if (!bDisableDecoder && !bSoftwareDecoderNotAvailable)
            {
                cuFeatures.AddFeatures(eChameleonFeatures.eChameleonFeatures_EnableDecoder);
            }
            // The path box is applied to the logger and its directories are checked before its
            // ApiLogPath is passed to InitLibrary.
            logger.UpdateLogPath(textBox_LogPath.Text);
            logger.CheckDirs();
            var res = Chameleon.InitLibrary(cuFeatures, SelectedLogVerbosity, logger.ApiLogPath, LogWorkingParams);
            // On a decoder license error, bSoftwareDecoderNotAvailable is set for the rest of the
            // session and the whole sequence runs once more with the decoder disabled. That call's
            // result becomes this call's result.
            if (res == CuResult.ErrorNullDecLicense || res == CuResult.ErrorInvalidDecLicense)
            {
                MessageBox.Show("Decoder license file not available", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                bSoftwareDecoderNotAvailable = true;
                return ReinitLibrary(true);
            }
            if (!ShowErrorIfNotOK(res))
                return false;

            // A failed device refresh, including the case where a device is still connected, makes
            // the whole reinit report failure, which stops a connect attempt.
            if (!RefreshDeviceList())
                return false;

            return true;
        }

        /// <summary>
        /// Only updates the path box. The new folder is used from the next ReinitLibrary, which is
        /// the next connect attempt.
        /// </summary>
        private void button_LogPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderLog = new FolderBrowserDialog();
            folderLog.Description = "SELECT LOG FOLDER";
            folderLog.SelectedPath = this.logger.LogPath;
            using (folderLog)
            {
                var resultFolder = folderLog.ShowDialog();
                if (resultFolder == DialogResult.OK && !String.IsNullOrWhiteSpace(folderLog.SelectedPath))
                {
                    if (folderLog.SelectedPath != textBox_LogPath.Text)
                    {
                        textBox_LogPath.Text = folderLog.SelectedPath;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the chosen folder to UpdateFirmware, and both success and failure show a message.
        /// Only a selected device is checked here, while the button itself is enabled only during a
        /// connection.
        /// </summary>
        private void button_RunUpgrade_Click(object sender, EventArgs e)
        {
            if (SelectedDevice == null)
            {
                MessageBox.Show("Select and connect to a device before running this operations", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            using (var folderDialog = new FolderBrowserDialog())
            {
                DialogResult result = folderDialog.ShowDialog();
                if (result == DialogResult.OK && !String.IsNullOrWhiteSpace(folderDialog.SelectedPath))
                {
                    string newFirmwarePath = folderDialog.SelectedPath;
                    var firmResult = SelectedDevice.UpdateFirmware(newFirmwarePath, true);
                    if (firmResult != CuResult.Success)
                    {
                        MessageBox.Show("Error during firmware upgrade: " + firmResult, "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show("Firmware Upgrade Succeeded", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }
        }

        // Portions of the UI, manually handled

        private void enable_Log(bool enabled)
        {
            // The enable checkbox follows the caller's flag, and the other log controls also
            // require it to be checked. Example: enable_Log(true) with logging unchecked leaves
            // the verbosity, path and image options disabled.
            checkBox_EnableLog.Enabled = enabled;
            enabled = enabled && checkBox_EnableLog.Checked;
            comboBox_Verbosity.Enabled = enabled;
            button_LogPath.Enabled = enabled;
            checkBox_LogImages.Enabled = enabled;
            checkBox_LogBackup.Enabled = enabled;
        }

        /// <summary>
        /// Locks or unlocks every scan setting and the loop timing spinners together.
        /// </summary>
        private void enable_ScanParameters(bool enabled)
        {
            comboBox_Move.Enabled = enabled;
            comboBox_Side.Enabled = enabled;
            comboBox_Resolution.Enabled = enabled;
            comboBox_Depth.Enabled = enabled;
            comboBox_Channel.Enabled = enabled;
            comboBox_DoubleSheet.Enabled = enabled;
            comboBox_PaperHeld.Enabled = enabled;
            comboBox_ImageType.Enabled = enabled;
            numericUpDown_JPEGQuality.Enabled = enabled;
            checkBox_CropDeskew.Enabled = enabled;
            checkBox_HardwareDeskew.Enabled = enabled;
            checkBox_PaperSkewDetection.Enabled = enabled;
            numericUpDown_PaperMinTimeFree.Enabled = enabled;
            numericUpDown_PollingStatusTime.Enabled = enabled;
            numericUpDown_MinTimeCover.Enabled = enabled;
        }

        private void enable_DeviceCmd_onconnect(bool enabled)
        {
            // Card loading stays disabled when either decoder flag is set, whatever the caller
            // asks.
            if (bSoftwareDecoderNotAvailable || bDeviceDecoderNotAvailable)
            {
                button_LoadCards.Enabled = false;
            }
            else
            {
                button_LoadCards.Enabled = enabled;
            }
            button_StartScan.Enabled = enabled;
            button_StartLoop.Enabled = enabled;
            button_RunUpgrade.Enabled = enabled;
            // CMC7 is only ever switched off here; switching it on is left to
            // after_connect_updateData.
            if (enabled == false)
            {
                button_CMC7.Enabled = false;
            }
        }

        private void enable_DeviceCmd_onloop(bool enabled)
        {
            // The loop button is left alone here so a running loop can still be stopped.
            if (bSoftwareDecoderNotAvailable || bDeviceDecoderNotAvailable)
            {
                button_LoadCards.Enabled = false;
            }
            else
            {
                button_LoadCards.Enabled = enabled;
            }
            button_StartScan.Enabled = enabled;
        }

        private void enable_DeviceList(bool enabled)
        {
            refresh_device_button.Enabled = enabled;
        }

        private void radioButton_ShowB_CheckedChanged(object sender, EventArgs e)
        {
            pictureBox_Preview_B.BringToFront();
        }

        private void radioButton_ShowA_CheckedChanged(object sender, EventArgs e)
        {
            pictureBox_Preview_A.BringToFront();
        }

        public ScanParameters SelectedScanParameters
        {
            // A new ScanParameters is built from the current fields on each read. The literal
            // true, 0 and false arguments are the same for every scan request.
            get => new ScanParameters(
                SelectedScanSide,
                ScanResolution,
                SelectedImageColorDepth,
                SelectedFileFormat,
                (uint)JPEGQuality,
                SelectedCropDeskew,
                SelectedHardwareDeskew,
                SelectedFormStanding,
                SelectedDoubleSheetDetectOption,
                SelectedPaperHeldBackDetection,
                SelectedBrightness,
                true,
                0,
                SelectedPaperSkewDetection,
                false
            );
        }
        /// <summary>
        /// Identical to SelectedScanParameters except that the form is always held at the top.
        /// </summary>
        public ScanParameters SelectedScanParametersWithHold
        {
            get => new ScanParameters(
                SelectedScanSide,
                ScanResolution,
                SelectedImageColorDepth,
                SelectedFileFormat,
                (uint)JPEGQuality,
                SelectedCropDeskew,
                SelectedHardwareDeskew,
                FormStanding.FS_MOVE_BACK,
                SelectedDoubleSheetDetectOption,
                SelectedPaperHeldBackDetection,
                SelectedBrightness,
                true,
                0,
                SelectedPaperSkewDetection,
                false
            );
        }
        private ImageColorDepthType SelectedImageColorDepth
        {
            get
            {
                // RGB_24BIT returns PngRGBA directly, so the RGB_24BIT case in the switch below is never
                // reached.
                if (SelectedColorDepth == RAWBitDepth.RGB_24BIT)
                {
                    return ImageColorDepthType.PngRGBA;
                }

                // Example: BLACK_AND_WHITE gives depth 1, so the result is the channel value OR 1.
                // Any depth not listed throws.
                int depth;
                switch (SelectedColorDepth)
                {
                    case RAWBitDepth.BLACK_AND_WHITE:
                        depth = 1;
                        break;
                    case RAWBitDepth.GREYSCALE_8BIT:
                        depth = 8;
                        break;
                    case RAWBitDepth.RGB_24BIT:
                        depth = 24;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(SelectedColorDepth));
                }
                var channel = (int)SelectedColorChannel;
                // Combines channel bits with the bit depth. For example, GREYSCALE_8BIT gives depth
                // 8, and the result is the channel's value OR 8.
                return (ImageColorDepthType)(channel | depth);
            }
        }

        private WorkingParams LogWorkingParams
        {
            get
            {
                // With logging unchecked, none of the log parameters are added, whatever the image
                // and backup boxes say.
                var ret = WorkingParams.GetWorkingParams();
                if (LogEnabledCheck)
                {
                    // eLog_Output_FileSystem always accompanies eLog_Enable. Image logging and log
                    // backup are added only when logging is enabled.
                    ret.AddFeatures(eCuWorkingParameter.eLog_Enable);
                    ret.AddFeatures(eCuWorkingParameter.eLog_Output_FileSystem);
                    if (LogImageCheck)
                    {
                        ret.AddFeatures(eCuWorkingParameter.eLog_Enable_Images);
                    }
                    if (LogFeatureBackup)
                    {
                        ret.AddFeatures(eCuWorkingParameter.eLog_Features_Backup);
                    }
                }
                return ret;
            }
        }
        /// <summary>
        /// Shows the error and returns false for any result other than Success.
        /// </summary>
        private static bool ShowErrorIfNotOK(CuResult result)
        {
            if (result != CuResult.Success)
            {
                MessageBox.Show($"Chameleon Error: {result}", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private bool getVoidActive()
        {
            // Branding is off when the known capabilities report no void printer width. With no
            // capabilities known, the checkbox alone decides. Example: VoidPrinterWidthDots 0
            // returns false even if the box is checked.
            if ((DeviceCapabilities != null) && (DeviceCapabilities.VoidPrinterWidthDots <= 0))
                return false;
            return checkBox_EnableVoid.Checked;
        }

        private bool getVoidActiveField()
        {
            // Field mode means any non-empty field name, under the same printer check. Both
            // callers consult it only after getVoidActive has returned true.
            if ((DeviceCapabilities != null) && (DeviceCapabilities.VoidPrinterWidthDots <= 0))
                return false;
            return (textBox_VoidField.Text.Length > 0);
        }

        /// <summary>
        /// Sets the enablement and colours of the branding controls. The field box also needs the
        /// software decoder, and the height spinner is usable only while the field name is empty.
        /// The green background marks the source in use: a name such as "Amount" turns the field
        /// box green and the spinner ivory.
        /// </summary>
        private void updateVoidShow(bool enabled)
        {
            if ((DeviceCapabilities != null) && (DeviceCapabilities.VoidPrinterWidthDots <= 0))
                enabled = false;
            checkBox_EnableVoid.Enabled = enabled;
            enabled = enabled && checkBox_EnableVoid.Checked;
            textBox_VoidField.Enabled = (enabled && !bSoftwareDecoderNotAvailable);
            bool fieldPresent = (textBox_VoidField.Text.Length > 0);
            numericUpDown_VoidY.Enabled = (enabled && !fieldPresent);
            textBox_VoidField.BackColor = (fieldPresent ? GreenColor : Color.Ivory);
            numericUpDown_VoidY.BackColor = (fieldPresent ? Color.Ivory : GreenColor);
        }

        private void checkBox_EnableVoid_CheckedChanged(object sender, EventArgs e)
        {
            // The path is cleared first, so unchecking always blanks it. voidPrn keeps its last
            // bytes, and getVoidActive controls whether they are used.
            textBox_VoidPrnPath.Text = "";
            if (checkBox_EnableVoid.Checked)
            {
                OpenFileDialog dialogPrnFile = new OpenFileDialog();
                dialogPrnFile.Title = "SELECT PRN FILE";
                dialogPrnFile.Filter = "PRN Files|*.prn";
                using (dialogPrnFile)
                {
                    var dialogPrnFileRes = dialogPrnFile.ShowDialog();
                    if (dialogPrnFileRes == DialogResult.OK && !String.IsNullOrWhiteSpace(dialogPrnFile.FileName))
                    {
                        voidPrn = FileManager.FileToByteArray(dialogPrnFile.FileName);
                        if (voidPrn == null || voidPrn.Length == 0)
                        {
                            MessageBox.Show("File load error", "File error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Setting Checked here raises this handler again with Checked false,
                            // which clears the path and refreshes the controls before this call
                            // finishes.
                            checkBox_EnableVoid.Checked = false;
                        }
                        else
                        {
                            textBox_VoidPrnPath.Text = dialogPrnFile.FileName;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Branding operation not possible without PRN file", "File error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        checkBox_EnableVoid.Checked = false;
                    }
                }
            }
            // Passes the checkbox's Enabled state so this refresh never enables the group on its
            // own.
            updateVoidShow(checkBox_EnableVoid.Enabled);
        }

        private void textBox_VoidField_TextChanged(object sender, EventArgs e)
        {
            updateVoidShow(checkBox_EnableVoid.Enabled);
        }

        private void button_CMC7_Click(object sender, EventArgs e)
        {
            // The box is cleared before the checks, so a failed read leaves it empty.
            textBox_CMC7.Text = "";
            if (SelectedDevice == null)
            {
                MessageBox.Show("No Device Selected", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!SelectedDevice.IsConnected)
            {
                MessageBox.Show("No Device Connected", "Chameleon Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var cmc7ret = SelectedDevice.GetMICRData_CMC7(512);
            ShowErrorIfNotOK(cmc7ret.Result);
            if (cmc7ret.Result != CuResult.Success)
                return;
            textBox_CMC7.Text = cmc7ret.Value;
        }

        /// <summary>
        /// Toggles a reference JSON. With one loaded, the click removes it; otherwise a file is
        /// chosen, parsed as an object and stripped by RemoveKeysJSON. Scans and the loop then
        /// compare each successful decoder result against it.
        /// </summary>
        private void button_Json_Click(object sender, EventArgs e)
        {
            // remove json
            if (JsonCompare != null)
            {
                textBox_Json.Text = "";
                JsonCompare = null;
                button_Json.Text = "COMPARE JSON";
            }
            // select json
            else
            {
                textBox_Json.Text = "";
                JsonCompare = null;
                OpenFileDialog dialogJsonFile = new OpenFileDialog();
                dialogJsonFile.Title = "SELECT JSON FILE";
                dialogJsonFile.Filter = "JSON Files|*.json";
                using (dialogJsonFile)
                {
                    var dialogJsonFileRes = dialogJsonFile.ShowDialog();
                    if (dialogJsonFileRes == DialogResult.OK && !String.IsNullOrWhiteSpace(dialogJsonFile.FileName))
                    {
                        using (System.IO.StreamReader file = System.IO.File.OpenText(dialogJsonFile.FileName))
                        {
                            // The using without braces governs the try statement, so the reader is
                            // disposed after parsing or after a handled exception.
                            using (Newtonsoft.Json.JsonTextReader fileReader = new Newtonsoft.Json.JsonTextReader(file))
                            try
                            {
                                JsonCompare = (JObject)JToken.ReadFrom(fileReader);
                                JSONUtils.RemoveKeysJSON(ref JsonCompare);
                            }
                            // Text that is not JSON, or JSON whose top level is not an object,
                            // leaves JsonCompare null, so the error below is shown.
                            catch (Exception ex) when (ex is Newtonsoft.Json.JsonReaderException || ex is InvalidCastException)
                            {
                                JsonCompare = null;
                            }
                        }
                        if (JsonCompare == null)
                        {
                            MessageBox.Show("Error loading json file " + dialogJsonFile.FileName, "File error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            textBox_Json.Text = dialogJsonFile.FileName;
                            button_Json.Text = "REMOVE JSON";
                        }
                    }
                }
            }
        }
    }
}
