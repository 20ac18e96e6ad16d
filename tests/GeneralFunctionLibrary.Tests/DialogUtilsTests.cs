/*
 * Checks DialogUtils window handling by capturing the native window calls it makes and by closing
 * each modal dialog or message box from a Windows Forms timer. WindowManagerCalls points the
 * process's file descriptor 2 at a temporary file around an action. That catches text that native
 * code writes to standard error, which Console.SetError would not redirect. CloseModalWith returns
 * a started timer, and each test disposes it after the modal call returns.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    /// <summary>
    /// Runs under Xvfb with the user32 and WMPLib stand-ins. Dialogs and boxes are closed from a
    /// timer, through the modal form that Mono lists in Application.OpenForms.
    /// </summary>
    public class DialogUtilsTests
    {
        /// <summary>
        /// libc calls that duplicate, open and close raw file descriptors, used only by
        /// WindowManagerCalls.
        /// </summary>
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int open(string path, int flags, int mode);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>
        /// What the user32 stand-in writes to the process's standard error during the action.
        /// </summary>
        private static string WindowManagerCalls(Action action)
        {
            // GetTempFileName creates the empty file, which open then truncates and writes into.
            string path = Path.GetTempFileName();
            // Keeps a copy of the current standard error so it can be put back afterwards.
            int saved = dup(2);
            int file = open(path, 0x241, 0x1B6); // O_WRONLY | O_CREAT | O_TRUNC, 0666
            // From here descriptor 2 refers to the file, and closing the file's own descriptor
            // just after leaves descriptor 2 holding it open.
            dup2(file, 2);
            close(file);
            try
            {
                action();
            }
            finally
            {
                // Restores standard error even if the action throws, then closes the spare copy.
                dup2(saved, 2);
                close(saved);
            }
            // The file is read only after descriptor 2 is restored, and it is deleted once read.
            string calls = File.ReadAllText(path);
            File.Delete(path);
            return calls;
        }

        /// <summary>
        /// Closes the modal form with the result, once it is shown, after running whileShown.
        /// </summary>
        private static Timer CloseModalWith(DialogResult result, Action whileShown = null)
        {
            // A Windows Forms timer ticks on the UI thread, so ticks still arrive while ShowDialog
            // runs its modal loop.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                // Until a modal form appears, the tick does nothing and the timer tries again 100
                // ms later.
                if (modal == null) return;
                // Stopped before the action and the close, so a later tick cannot act on another
                // modal form.
                timer.Stop();
                whileShown?.Invoke();
                // Setting DialogResult on a modal form closes it and makes ShowDialog return that
                // value.
                modal.DialogResult = result;
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void WindowsAreRaisedBroughtForwardAndHiddenInPlace()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(40, 50, 300, 200) })
            {
                // Reading Handle creates the native window before the capture, so its value is
                // known for the expected strings.
                IntPtr handle = form.Handle;
                string calls = WindowManagerCalls(() =>
                {
                    DialogUtils.ShowOnTop(form, true);
                    DialogUtils.ShowOnTop(form, false);
                    DialogUtils.BringToFrint(form, true, false);
                    DialogUtils.HideSilently(form, true);
                });

                // The expected calls print the handle in lowercase hex after 0x.
                string h = handle.ToString("x");
                Assert.Contains("ShowWindow(0x" + h + ", 5)", calls);
                Assert.Contains("SetWindowPos(0x" + h + ", -1, 0, 0, 0, 0, 0x43)", calls);
                Assert.Contains("ShowWindow(0x" + h + ", 8)", calls);
                Assert.Contains("SetWindowPos(0x" + h + ", -1, 0, 0, 0, 0, 0x13)", calls);
                Assert.Contains("SetWindowPos(0x" + h + ", 0, 40, 50, 300, 200, 0x40)", calls);
                Assert.Contains("SetWindowPos(0x" + h + ", -1, 40, 50, 300, 200, 0x294)", calls);
            }
        }

        [Fact]
        public void EnsureWindowIsVisibleKeepsAPointOnScreenAndMovesOthersToTheCorner()
        {
            using (var form = new Form { Size = new Size(300, 200) })
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                var corner = new Point(area.Right - 300, area.Bottom - 200);

                // A point inside the screen is kept as the form's location.
                DialogUtils.EnsureWindowIsVisible(form, 100, 120);
                Assert.Equal(new Point(100, 120), form.Location);

                // Both (0, 0) and a point past the right edge of the virtual screen move the form
                // to the bottom-right corner of the primary working area; with a working area
                // ending at 1024 by 768, this 300 by 200 form lands at (724, 568).
                DialogUtils.EnsureWindowIsVisible(form, 0, 0);
                Assert.Equal(corner, form.Location);

                DialogUtils.EnsureWindowIsVisible(form, SystemInformation.VirtualScreen.Right, 10);
                Assert.Equal(corner, form.Location);
            }
        }

        [Fact]
        public void ModalDialogReturnsItsResultAndHoldsOtherWindowsBack()
        {
            using (var owner = new Form())
            using (var other = new Form())
            using (var dialog = new Form())
            {
                IntPtr otherHandle = other.Handle;
                string callsWhileShown = null;
                // The capture runs inside the tick, while the dialog is still shown.
                using (CloseModalWith(DialogResult.Retry, () => callsWhileShown = WindowManagerCalls(() => DialogUtils.ShowOnTop(other, true))))
                {
                    Assert.Equal(DialogResult.Retry, DialogUtils.ShowModalDialog(dialog, owner));
                }

                // While the modal dialog is up, ShowOnTop on another form makes no native window
                // calls, and once the dialog closes the same call does.
                Assert.Equal(string.Empty, callsWhileShown);
                Assert.True(dialog.TopMost);
                Assert.Contains("SetWindowPos(0x" + otherHandle.ToString("x"), WindowManagerCalls(() => DialogUtils.ShowOnTop(other, true)));
            }
        }

        [Fact]
        public void TopMostMessageBoxReturnsWhenClosedAndRestoresTheOwner()
        {
            using (var owner = new Form())
            {
                bool ownerTopMostWhileShown = false;
                // Records the owner's TopMost from inside the tick, while the box is shown.
                using (CloseModalWith(DialogResult.No, () => ownerTopMostWhileShown = owner.TopMost))
                {
                    Assert.Equal(DialogResult.No, DialogUtils.ShowTopMostMessageBox(owner, "Text", "Caption", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
                }

                // The owner is top-most while the box is shown and no longer top-most afterwards.
                Assert.True(ownerTopMostWhileShown);
                Assert.False(owner.TopMost);
            }
        }

        [Fact]
        public void CommonDialogRestoresTheOwner()
        {
            using (var owner = new Form())
            using (var dialog = new ColorDialog())
            {
                bool ownerTopMostWhileShown = false;
                using (CloseModalWith(DialogResult.Cancel, () => ownerTopMostWhileShown = owner.TopMost))
                {
                    Assert.Equal(DialogResult.Cancel, DialogUtils.ShowModalDialog(dialog, owner));
                }

                Assert.True(ownerTopMostWhileShown);
                Assert.False(owner.TopMost);
            }
        }

        [Fact]
        public void PlaySoundPlaysAFileAndSkipsAMissingOne()
        {
            string sound = Path.GetTempFileName();
            // Console output goes to a StringWriter because the WMPLib player writes its play line
            // with Console.WriteLine.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                DialogUtils.PlaySound(SystemSounds.Beep);
                DialogUtils.PlaySound(sound + ".missing");
                // A system sound and a path with no file both leave the output empty, and only the
                // existing file reaches the player.
                Assert.Equal(string.Empty, output.ToString());

                DialogUtils.PlaySound(sound);
                Assert.Equal("WMPLib stand-in: play " + sound + Environment.NewLine, output.ToString());
            }
            finally
            {
                // Restores the console and removes the temporary file even when an assertion
                // fails.
                Console.SetOut(console);
                File.Delete(sound);
            }
        }
    }
}
