using System;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using Player = WMPLib.WindowsMediaPlayer;

namespace CALRIRIX.GeneralFunctionLibrary
{
	/// <summary>
	/// Window helpers that keep message boxes and dialogs above other windows; _modalDialogShown
	/// stops other windows from jumping in front of them.
	/// </summary>
	public static class DialogUtils
	{
		public delegate void BringToFrintDelegate(Form form, bool activate);

		#region To detect the supplied form is not visible (i.e., minized or hidden from the taskbar)

		//@param hWindow: Handle to Window (Hwnd)
		//@param nCmdShow: Specifies how the Window is to be shown. 
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(
			// @param hWindow: Handle to Window
			IntPtr hWindow,
			// @param nCmdShow: Specifies how the Window is to be shown. 
			int nCmdShow
			);

		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(
			IntPtr hWindow
			, int hWindowInsertAfter
			, int X
			, int Y
			, int cx
			, int cy
			, uint uFlags
			);

		private const int HWND_TOP = 0;
		private const int HWND_TOPMOST = -1;

		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOACTIVATE = 0x0010;
		private const int SW_SHOW = 5;
		private const int SW_SHOWNA = 8;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint SWP_SHOWWINDOW = 0x0040;
		private const uint SWP_HIDEWINDOW = 0x0080;
		private const uint SWP_NOOWNERZORDER = 0x0200;

		#endregion To detect the supplied form is not visible ( i.e., minimized or hidden from the taskbar)

		#region local objects

		private static readonly Player Player = new Player();

		#endregion local objects

		private static bool _modalDialogShown;

		/// <summary>
		/// Brings the desired window on top
		/// </summary>
		/// <remarks>
		/// If another modal dialog is currently being shown then this
		/// function will have no effect.
		/// </remarks>
		public static void ShowOnTop(IWin32Window window, bool activate)
		{
			// While a modal dialog or message box is up, nothing is raised, so it cannot be
			// covered.
			if(_modalDialogShown) return;

			// To make it visible if hidden.
			ShowWindow(window.Handle, activate ? SW_SHOW : SW_SHOWNA);
			// SWP_NOMOVE and SWP_NOSIZE keep the window's place and size; the zeros are ignored.
			SetWindowPos(window.Handle
				, HWND_TOPMOST
				, 0
				, 0
				, 0
				, 0
				, (activate ? SWP_SHOWWINDOW : SWP_NOACTIVATE) | SWP_NOMOVE | SWP_NOSIZE
				);
		}

		/// <summary>
		/// Brings the desired window forward.
		/// </summary>
		/// <remarks>
		/// The primary motivator for having this instead of calling
		/// myForm.Activate is to prevent the window popping up
		/// in front of a modal dialog.
		/// Additionally, a 'flat' window is placed out of the way by virtue
		/// of being given the same location as it originally had.
		/// Finally it has the ability to keep the window on top should that be desired
		/// but only if that window doesn't belong to another dialog.
		/// </remarks>
		public static void BringToFrint(Form form, bool activate, bool alwaysOnTop)
		{
			if( _modalDialogShown ) return; // do nothing, not worth the trouble.

			// To make it visible if hidden.
			ShowWindow(form.Handle, activate ? SW_SHOW : SW_SHOWNA);
			// Passing the form's own bounds keeps its place and size while changing only its
			// z-order.
			SetWindowPos(form.Handle
				, alwaysOnTop ? HWND_TOPMOST : HWND_TOP
				, form.Left
				, form.Top
				, form.Width
				, form.Height
				, activate ? SWP_SHOWWINDOW : SWP_NOACTIVATE
				);
		}

		/// <summary>
		/// Hides the specified form. Does not activate some other window when it does so (i.e., the visibility change is silent)
		/// </summary>
		/// <remarks>
		/// The primary purpose is to prevent the focus from being reverted to
		/// window that happens to be under the hidden one. This often happens
		/// when a visible state of the main window is toggled while an MDI child
		/// window/dialog has the focus.
		/// </remarks>
		public static void HideSilently(Form form, bool showOnTop)
		{
			// SWP_NOZORDER is set, so the insert-after value is ignored and the window keeps its
			// z-order; only the hide is applied, and no other window is activated.
			SetWindowPos(form.Handle
				, showOnTop && !_modalDialogShown ? HWND_TOPMOST : HWND_TOP
				, form.Left
				, form.Top
				, form.Width
				, form.Height
				, SWP_HIDEWINDOW | SWP_NOACTIVATE | SWP_NOOWNERZORDER | SWP_NOZORDER
				);
		}

		/// <summary>
		/// Uses x and y unless they are 0,0, fall before the virtual screen's left or top edge, or
		/// fall past it less a 50 by 30 margin;
		/// otherwise the form goes in the bottom-right corner of the primary working area.
		/// </summary>
		public static void EnsureWindowIsVisible(Form form, int x, int y)
		{
			Rectangle vScreenSize = SystemInformation.VirtualScreen;
			// adjust to fit scene
			vScreenSize.Width -= 50;
			// For example, a 1920 by 1080 virtual screen rejects any x of 1870 or more or any y of
			// 1050 or more.
			vScreenSize.Height -= 30;

			// Make sure that the windows is actually on the screen	
			if((x == 0 && y == 0) || x < vScreenSize.Left || y < vScreenSize.Top || x >= vScreenSize.Right || y >= vScreenSize.Bottom)
			{
				Rectangle rect = Screen.PrimaryScreen.WorkingArea;
				form.Location = new Point(rect.Right - form.Width,
					rect.Bottom - form.Height);
			}
			else
				form.Location = new Point(x, y);
		}

		/// <summary>
		/// This function allows pops up a message box with the specified parameters
		/// while keeping the currently visible modal dialog on top (if there's one).
		/// </summary>
		/// <remarks>
		/// If there's a need to show a message box, this function
		/// should be preferred over the traditional Win32 MessageBox.Show
		/// as it makes sure that the message box will be visible regardless
		/// of which window currently has the focus.
		/// </remarks>
		public static DialogResult ShowTopMostMessageBox(
			string text, string caption,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return ShowTopMostMessageBox(null,
				text, caption, buttons, icon);
		}

		/// <summary>
		/// This function allows pops up a message box with the specified parameters
		/// from the specified owner form while keeping the currently visible
		/// modal dialog on top (if there's one).
		/// </summary>
		/// <remarks>
		/// If there's a need to show a message box, it should show through
		/// this function whenever possible as it greatly simplifies coordinating
		/// between the state of the modal dialog and the message box, as well
		/// as means that it's always visible regardless of which form
		/// has the focus at that moment.
		/// </remarks>
		public static DialogResult ShowTopMostMessageBox(
			Form ownerForm,
			string text, string caption,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			Contract.Requires(text != null);

			// A temporary owner is made TopMost so the box opens above all windows; it is never
			// shown, and it is disposed once the box closes.
			Form tempOwner = null;
			if(ownerForm == null) ownerForm = tempOwner = new Form(); // have to have ownerForm to make sure the message
														  // is initially on top.

			bool tempTopSetting = ownerForm.TopMost;
			ownerForm.TopMost = true;
			// The flag holds while the box blocks, so ShowOnTop and BringToFrint do nothing in the
			// meantime.
			_modalDialogShown = true;
			DialogResult result = MessageBox.Show(ownerForm,
				text, caption, buttons, icon);
			// No try/finally, so an exception from MessageBox.Show leaves the flag set and the
			// owner still TopMost.
			_modalDialogShown = false;
			ownerForm.TopMost = tempTopSetting;
			if(tempOwner != null) tempOwner.Dispose();

			return result;
		}

		/// <summary>
		/// Shows the specified dialog from the specified owner form,
		/// labeling that dialog as the current modal one (until closed),
		/// thus ensuring that the form and each other dialog like a message
		/// box remains visible on top overall even though they're no longer modal.
		/// </summary>
		/// <remarks>
		/// This mechanism, along with the ShowTopMostMessageBox function
		/// allows for a single active modal dialog at any given time where
		/// all other windows remain visible next to one another while allowing
		/// for way to activate another window when desired.
		/// </remarks>
		public static DialogResult ShowModalDialog(Form dialog, Form ownerForm)
		{
			Contract.Requires(dialog != null);

			Form tempOwner = null;
			if(ownerForm == null) ownerForm = tempOwner = new Form();
			// have to have ownerForm to make sure the modal dialog
			// shows up on top and not as modal

			_modalDialogShown = true;
			// Only the dialog is made TopMost; the owner's TopMost setting is not changed or
			// restored.
			dialog.TopMost = true;

			DialogResult result = dialog.ShowDialog(ownerForm);
			_modalDialogShown = false;
			if(tempOwner != null) tempOwner.Dispose();

			return result;
		}

		/// <summary>
		/// Shows the specified dialog from the specified owner form,
		/// while temporarily making the form top most hold above all windows.
		/// </summary>
		/// <remarks>
		/// This technique is intended to be used for dialogs like OpenFileDialog
		/// whose ShowDialog signature differs from that of other dialogs.
		/// </remarks>
		public static DialogResult ShowModalDialog(CommonDialog dialog
			, Form ownerForm)
		{
			Form tempOwner = null;
			if(ownerForm == null) ownerForm = tempOwner = new Form();
			// have to have ownerForm to make sure the modal 
			// dialog shows up on top and not as modal

			bool topMost = ownerForm.TopMost;
			ownerForm.TopMost = true;
			_modalDialogShown = true;

			// CommonDialog does not take TopMost, so the owner is raised for the duration and then
			// set back.
			DialogResult result = dialog.ShowDialog(ownerForm);
			_modalDialogShown = false;
			ownerForm.TopMost = topMost;
			if(tempOwner != null) tempOwner.Dispose();

			return result;
		}

		public static void PlaySound(System.Media.SystemSound systemSound)
		{
			systemSound.Play();
		}

		public static void PlaySound(string filePath)
		{
			// A missing file is skipped silently.
			if(!System.IO.File.Exists(filePath)) return;

			try
			{
				// All calls share one player, so a new sound cuts off the one still playing.
				Player.URL = filePath;
				Player.controls.play();
			}
			catch(Exception ex)
			{
				Logger.Logger.LogDebug("General Exception in PlaySound", ex);
			}
		}
	}
}
