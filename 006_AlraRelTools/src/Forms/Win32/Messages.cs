/*
 * Win32 window message codes for mouse button down, up and double-click in the client area and the
 * non-client (WM_NC) area, plus parent-notify, size and move. They are compared against a window
 * message's Msg value.
 */
namespace AlraRel.Tools.Forms.Win32
{
	public class Messages
	{
		public const int WM_PARENTNOTIFY     = 0x210;
		public const int WM_RBUTTONDBLCLK    = 0x206;
		public const int WM_RBUTTONDOWN      = 0x204;
		public const int WM_RBUTTONUP        = 0x205;
		public const int WM_LBUTTONDBLCLK    = 0x203;
		public const int WM_LBUTTONDOWN      = 0x201;
		public const int WM_LBUTTONUP        = 0x202;
		public const int WM_MBUTTONDBLCLK    = 0x209;
		public const int WM_MBUTTONDOWN      = 0x207;
		public const int WM_MBUTTONUP        = 0x208;
		public const int WM_NCLBUTTONDOWN    = 0xA1;
		public const int WM_NCLBUTTONUP      = 0xA2;
		public const int WM_NCLBUTTONDBLCLK  = 0xA3;
		public const int WM_NCRBUTTONDOWN    = 0xA4;
		public const int WM_NCRBUTTONUP      = 0xA5; 
		public const int WM_NCRBUTTONDBLCLK  = 0xA6;
		public const int WM_NCMBUTTONDOWN    = 0xA7;
		public const int WM_NCMBUTTONUP      = 0xA8;
		public const int WM_NCMBUTTONDBLCLK  = 0xA9; 
				
		public const int WM_SIZE = 0x0005;
		public const int WM_MOVE = 0x0003;

		/// <summary>
		/// The private constructor keeps this class a holder of constants only.
		/// </summary>
		private Messages() {}
	}
}
