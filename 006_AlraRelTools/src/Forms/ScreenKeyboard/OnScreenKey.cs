/*
 * Acts as an on-screen keyboard key: it never reports focus, draws pressed while the mouse is
 * held, and on release sends its Key text through SendKeys to the focused control.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace AlraRel.Tools.Forms.ScreenKeyboard
{

	[ Obsolete( @"Używa Kryptona" ) ]
	public class OnScreenKey : KryptonButton
	{
		private string _Key;
		private System.ComponentModel.IContainer components;
		public OnScreenKey()
		{	
			InitializeComponent();
		}
		protected override void OnEnter( EventArgs e )
		{
			// Entering passes straight to leave handling, so the key does not behave as the active
			// control.
			OnLeave( new EventArgs() );			
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			SetFixedState( PaletteState.Pressed );
			Invalidate();
		}
		protected override void OnMouseUp( MouseEventArgs e )
		{
			ViewDrawButton.ClearFixedState();
			Invalidate();			
			// A null or empty Key sends nothing; otherwise SendKeys syntax applies, so characters
			// like + or { act as codes.
			if( ! string.IsNullOrEmpty( Key ) )
			{
				SendKeys.Send( Key);
			}
		}
		protected override void OnGotFocus(EventArgs e)
		{
		}
		public override bool Focused
		{
			get { return false; }			
		}
		public string Key
		{
			get { return _Key; }
			set{ _Key = value; }
		}

		#region Dispose 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion			
	}
}
