/*
 * Runs the demo's MainForm in-process and drives it through its named controls, covering
 * connection, scans, the loop, JSON comparison and void branding. DemoSession owns the form and a
 * WinForms timer that ticks every 50 ms while messages are pumped, including inside a modal
 * dialog's own loop. On each tick it offers every other visible form to AnswerDialog, and
 * otherwise records the form's message in Messages and closes it. Click and WaitFor pump messages
 * with Application.DoEvents, so handlers, timer ticks and loop updates run on the test's thread.
 * Dispose stops the timer before closing the form and deinitialising the library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ChameleonCSharpWrapper;
using Prj_ChameleonCSharpDemo;
using Xunit;

namespace ChameleonTests
{
    /// <summary>
    /// The demo's main form from its constructor, under Xvfb. A timer on the test's thread closes each
    /// dialog the form opens and keeps its text.
    /// </summary>
    internal sealed class DemoSession : IDisposable
    {
        public readonly MainForm Form;
        /// <summary>
        /// One entry per dialog closed without an answer, in order; tests check its count and its
        /// last entry.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// A WinForms timer ticks on the thread that pumps messages, so it also runs while the form
        /// waits in a modal dialog and can close that dialog.
        /// </summary>
        private readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 };
        /// <summary>
        /// Returning true means the dialog was handled and is left open; false or null falls back
        /// to recording and closing it.
        /// </summary>
        public Func<Form, bool> AnswerDialog;

        public DemoSession()
        {
            // Started before the form is built, so dialogs raised in the constructor, such as the
            // decoder licence message, are closed too.
            closer.Tick += (sender, e) => CloseDialogs();
            closer.Start();
            Form = new MainForm();
            Form.Show();
            // Lets the form finish showing before a test touches its controls.
            Application.DoEvents();
        }

        private void CloseDialogs()
        {
            // ToList takes a snapshot, since closing a dialog removes it from
            // Application.OpenForms while the loop runs.
            foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible).ToList())
            {
                if (AnswerDialog != null && AnswerDialog(dialog))
                    continue;
                // The recorded text is the first non-empty private string field found on the
                // dialog by reflection, or the dialog's title when there is none.
                var text = dialog.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(dialog) as string).FirstOrDefault(t => !string.IsNullOrEmpty(t));
                Messages.Add(text ?? dialog.Text);
                dialog.Close();
            }
        }

        /// <summary>Answers a file dialog by typing the path into its file name box and pressing Open.</summary>
        public static bool ChooseFile(Form dialog, string path)
        {
            var controls = All(dialog).ToList();
            // The & mnemonic marker is removed, so "&Open" also matches.
            var open = controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open");
            // The exact type check leaves out ComboBox subclasses, and a box whose text ends in "
            // Files" is passed over. Without both controls the dialog is not taken as a file
            // dialog, and false lets it be closed.
            var name = controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && !c.Text.EndsWith(" Files"));
            if (open == null || name == null)
                return false;
            name.Text = path;
            open.PerformClick();
            return true;
        }

        /// <summary>
        /// Lists all nested controls depth first, each control before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Single throws when the name matches no control or more than one.
        /// </summary>
        public T Get<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();

        /// <summary>Brings the control's tab to the front and clicks it, as a user would.</summary>
        public void Click(string name)
        {
            var button = Get<Button>(name);
            // Selects every enclosing tab page, from the innermost outwards, so the button is on a
            // shown tab when it is clicked.
            for (Control parent = button.Parent; parent != null; parent = parent.Parent)
                if (parent is TabPage page)
                    ((TabControl)page.Parent).SelectedTab = page;
            Application.DoEvents();
            button.PerformClick();
            Application.DoEvents();
        }

        public void Connect(int index)
        {
            Get<ListBox>("available_devices").SelectedIndex = index;
            Click("connect_button");
            // The caption change to Disconnect is taken as proof of the connection.
            Assert.Equal("Disconnect", Get<Button>("connect_button").Text);
        }

        /// <summary>
        /// Gives an empty list while the demo's log folder does not exist yet.
        /// </summary>
        public string[] DemoFiles() => Directory.Exists(Form.logger.DemoLogPath) ? Directory.GetFiles(Form.logger.DemoLogPath) : new string[0];

        public void WaitFor(Func<bool> condition)
        {
            // Polls every 10 ms for up to 20 seconds, pumping messages meanwhile; the final check
            // fails the test if the condition still does not hold.
            var end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition(), "the demo did not get there in time");
        }

        public void Dispose()
        {
            // Stopped first, so no dialog closing runs during teardown.
            closer.Stop();
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
            // Deinitialising here means the next test's form starts with an uninitialised library.
            Chameleon.DeInitLibrary();
        }
    }

    public class MainFormTests
    {
        [Fact]
        public void StartsWithoutDecoderAndListsTheScanners()
        {
            using (var demo = new DemoSession())
            {
                // Startup raises exactly one dialog, the decoder licence message. Refreshing finds
                // both scanners again and adds no message.
                Assert.Equal(new[] { "Decoder license file not available" }, demo.Messages);
                Assert.Equal(new object[] { "A4_216_VOID_SCANNER 1", "A6_SCANNER 2" }, demo.Get<ListBox>("available_devices").Items.Cast<object>().ToArray());
                demo.Click("refresh_device_button");
                Assert.Equal(2, demo.Get<ListBox>("available_devices").Items.Count);
                Assert.Single(demo.Messages);
            }
        }

        [Fact]
        public void ConnectFillsTheInfoTabAndDisconnectEmptiesIt()
        {
            using (var demo = new DemoSession())
            {
                // Index 0 is the void scanner. Its capabilities appear as text, CMC7 is enabled,
                // and card loading stays disabled without the decoder.
                demo.Connect(0);
                Assert.Equal("1", demo.Get<TextBox>("textBox_DeviceID").Text);
                Assert.Equal("A4_216_VOID_SCANNER", demo.Get<TextBox>("textBox_ScannerModel").Text);
                Assert.Equal("832", demo.Get<TextBox>("textBox_VoidRes").Text);
                Assert.Equal("True", demo.Get<TextBox>("textBox_CisDown").Text);
                Assert.True(demo.Get<Button>("button_CMC7").Enabled);
                Assert.False(demo.Get<Button>("button_LoadCards").Enabled);

                // Clicking connect a second time disconnects and empties the info boxes.
                demo.Click("connect_button");
                Assert.Equal("Connect", demo.Get<Button>("connect_button").Text);
                Assert.Equal("", demo.Get<TextBox>("textBox_DeviceID").Text);

                demo.Connect(1);
                // The A6 has no lower CIS, CMC7 reader or void printer, so those controls read
                // False or are disabled.
                Assert.Equal("False", demo.Get<TextBox>("textBox_CisDown").Text);
                Assert.False(demo.Get<Button>("button_CMC7").Enabled);
                Assert.False(demo.Get<CheckBox>("checkBox_EnableVoid").Enabled);
            }
        }

        [Fact]
        public void ScanShowsThePreviewAndLogsTheFiles()
        {
            using (var demo = new DemoSession())
            {
                demo.Connect(0);
                demo.Get<ComboBox>("comboBox_Side").Text = "Back And Front";
                demo.Get<ComboBox>("comboBox_ImageType").Text = "PNG";
                // Counted before the scan: a two-sided PNG scan adds two PNG files, both previews
                // fill, and the only message is still the startup one.
                int before = demo.DemoFiles().Length;
                demo.Click("button_StartScan");
                Assert.Single(demo.Messages);
                Assert.NotNull(demo.Get<PictureBox>("pictureBox_Preview_A").Image);
                Assert.NotNull(demo.Get<PictureBox>("pictureBox_Preview_B").Image);
                Assert.Equal(before + 2, demo.DemoFiles().Length);
                Assert.Equal(2, demo.DemoFiles().Count(f => f.EndsWith(".png")));

                demo.Click("button_GetStatus");
                // After the scan, the status output reports the sheet at the entrance.
                Assert.Equal("Device status", demo.Get<Label>("label_Output").Text);
                Assert.Contains("TicketOnEnterCenter True", demo.Get<TextBox>("textBox_Output").Text);

                demo.Click("button_CMC7");
                Assert.StartsWith("<0001", demo.Get<TextBox>("textBox_CMC7").Text);
            }
        }

        [Fact]
        public void ScanOfASideTheDeviceLacksIsRefused()
        {
            using (var demo = new DemoSession())
            {
                demo.Connect(1);
                // With the demo's default side choice, the A6 scan is refused with a message and
                // no back preview is shown.
                demo.Click("button_StartScan");
                Assert.Equal("Selected scan side B not supported by device", demo.Messages.Last());
                Assert.Null(demo.Get<PictureBox>("pictureBox_Preview_B").Image);
            }
        }

        [Fact]
        public void LoopShowsAndLogsEverySheet()
        {
            using (var demo = new DemoSession())
            {
                demo.Connect(0);
                int before = demo.DemoFiles().Length;
                demo.Click("button_StartLoop");
                // While the loop runs the button reads STOP LOOP and single scans are disabled.
                // The test waits for two logged files and the back preview, then stops the loop.
                Assert.Equal("STOP LOOP", demo.Get<Button>("button_StartLoop").Text);
                Assert.False(demo.Get<Button>("button_StartScan").Enabled);
                demo.WaitFor(() => demo.DemoFiles().Length == before + 2);
                demo.WaitFor(() => demo.Get<PictureBox>("pictureBox_Preview_B").Image != null);
                demo.Click("button_StartLoop");
                Assert.Equal("START LOOP", demo.Get<Button>("button_StartLoop").Text);
                Assert.True(demo.Get<Button>("button_StartScan").Enabled);
                Assert.Single(demo.Messages);
            }
        }

        [Fact]
        public void CompareJsonLoadsAnObjectAndRefusesOtherFiles()
        {
            var folder = Scanner.TempFolder();
            // Three files: a valid object, a truncated object and an array.
            var files = new[] { "{\"a\": {\"Pos\": 1, \"b\": 2}}", "{\"a\": ", "[1, 2]" }
                .Select((text, i) => { var path = Path.Combine(folder, i + ".json"); File.WriteAllText(path, text); return path; }).ToArray();
            using (var demo = new DemoSession())
            {
                demo.AnswerDialog = dialog => DemoSession.ChooseFile(dialog, files[0]);
                demo.Click("button_Json");
                Assert.Equal("REMOVE JSON", demo.Get<Button>("button_Json").Text);
                // The nested "Pos" key is gone from the loaded object, as the serialised result
                // shows.
                Assert.Equal("{\"a\":{\"b\":2}}", demo.Form.JsonCompare.ToString(Newtonsoft.Json.Formatting.None));
                demo.Click("button_Json");
                Assert.Equal("COMPARE JSON", demo.Get<Button>("button_Json").Text);

                // Both bad files are refused, leaving JsonCompare null and the caption unchanged.
                // The answer is cleared so the error dialog is recorded and closed.
                foreach (var refused in files.Skip(1))
                {
                    demo.AnswerDialog = dialog => DemoSession.ChooseFile(dialog, refused);
                    demo.Click("button_Json");
                    Assert.Null(demo.Form.JsonCompare);
                    Assert.Equal("COMPARE JSON", demo.Get<Button>("button_Json").Text);
                    demo.AnswerDialog = null;
                    demo.WaitFor(() => demo.Messages.Last() == "Error loading json file " + refused);
                }
            }
        }

        [Fact]
        public void BrandingPrintsAfterTheScan()
        {
            var prn = Path.Combine(Scanner.TempFolder(), "void.prn");
            // 104 × 64 bytes, for which the printed length is expected to read 64.
            File.WriteAllBytes(prn, Enumerable.Repeat((byte)0x55, 104 * 64).ToArray());
            var empty = Path.Combine(Path.GetDirectoryName(prn), "empty.prn");
            File.WriteAllBytes(empty, new byte[0]);
            using (var demo = new DemoSession())
            {
                demo.Connect(0);
                var device = Scanner.Find(Scanner.VoidScanner);
                var enable = demo.Get<CheckBox>("checkBox_EnableVoid");

                // An empty print file unchecks the box and raises "File load error".
                demo.AnswerDialog = dialog => DemoSession.ChooseFile(dialog, empty);
                enable.Checked = true;
                demo.WaitFor(() => !enable.Checked);
                demo.AnswerDialog = null;
                demo.WaitFor(() => demo.Messages.Contains("File load error"));

                // A valid file is accepted and its path is shown in the text box.
                demo.AnswerDialog = dialog => DemoSession.ChooseFile(dialog, prn);
                enable.Checked = true;
                demo.WaitFor(() => demo.Get<TextBox>("textBox_VoidPrnPath").Text == prn);
                demo.AnswerDialog = null;
                // "Hold Ticket" keeps the sheet loaded after printing, and an unchanged message
                // count shows the scan and print raised no dialog.
                demo.Get<ComboBox>("comboBox_Move").Text = "Hold Ticket";
                int messages = demo.Messages.Count;
                demo.Click("button_StartScan");
                Assert.Equal(messages, demo.Messages.Count);
                Assert.Equal(64u, device.GetVoidPrintedPaperLen().Data);
                Assert.True(device.GetStatus().Data.TicketLoaded);
            }
        }
    }
}
