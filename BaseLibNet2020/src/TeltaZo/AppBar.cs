/*
 * Turns a DevExpress form into a Windows shell appbar docked to one edge of the primary screen, so
 * the shell reserves that strip of the screen for it. Subclasses choose the edge, the share of the
 * screen and whether to register at all; when registration is off, each override defers to the
 * base form. On load, RegisterBar sizes and registers the form, then CreateAppBar negotiates and
 * applies its rectangle. That rectangle step reruns on resize and on shell position notices, and
 * closing calls RegisterBar again, which removes the bar.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TeltaZo
{
    public class AppBar : DevExpress.XtraEditors.XtraForm
    {

        #region struct
        /// <summary>
        /// Laid out to match the shell's APPBARDATA; cbSize must hold the marshaled size on every
        /// call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        #endregion

        #region Enums
        /// <summary>
        /// Left to Bottom carry the values 0 to 3 that the shell expects in uEdge, and None skips
        /// registration.
        /// </summary>
        public enum Edge
        {
            None = -1,
            Left,
            Top,
            Right,
            Bottom
        }
        private enum ABNotify
        {
            Abn_StateChange = 0,
            Abn_PosChanged = 1,
            Abn_FullScreenApp = 2,
            Abn_WindowArrange = 3,
        }

        private enum ABMsg
        {
            Abm_New = 0,
            Abm_Remove = 1,
            Abm_QueryPos = 2,
            Abm_SetPos = 3,
            Abm_GetState = 4,
            Abm_GetTaskbarPos = 5,
            Abm_Activate = 6,
            Abm_GetAutoHideBar = 7,
            Abm_SetAutoHideBar = 8,
            Abm_WindowPosChanged = 9,
            Abm_SetState = 10,
        }
        #endregion

        private const int WS_THICKFRAME = 0x00040000;
        private const int WS_CAPTION = 0x00C00000;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        #region dll import
        [DllImport("USER32")]
        private static extern int GetSystemMetrics(int Index);

        [DllImport("SHELL32", CallingConvention = CallingConvention.StdCall)]
        private static extern uint SHAppBarMessage(int dwMessage,
            ref APPBARDATA pData);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int RegisterWindowMessage(string msg);

        [DllImport("User32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern bool MoveWindow(
            IntPtr hWnd,
            int X,
            int Y,
            int nWidth,
            int nHeight,
            bool BRepaint);

        #endregion

        private bool initialized;
        /// <summary>
        /// Message id the shell uses for notices to this bar; set in RegisterBar and matched in
        /// WndProc.
        /// </summary>
        private int fCallBack;

        public AppBar()
        {
        }

        /// <summary>
        /// Overridable hooks; the defaults give a registered right-edge bar 20% of the screen wide.
        /// </summary>
        public virtual bool mustRegister
        {
            get
            {
                return true;
            }
        }
        protected virtual AppBar.Edge edge
        {
            get { return Edge.Right; }
        }

        protected virtual double percentageSize
        {
            get { return 0.20; }
        }

        /// <summary>
        /// Works as a toggle: the first call registers the bar and the next removes it. Each call
        /// first resets Width or Height from percentageSize, so 0.20 of a 1920-pixel-wide screen
        /// gives a 384-pixel side bar.
        /// </summary>
        public void RegisterBar()
        {
            if (!mustRegister)
                return;
            if (edge == Edge.None)
                return;

            switch (edge)
            {
                case Edge.Left:
                case Edge.Right:
                    this.Width = (int)(Screen.PrimaryScreen.Bounds.Width * percentageSize);
                    break;
                case Edge.Top:
                case Edge.Bottom:
                    this.Height = (int)(Screen.PrimaryScreen.Bounds.Height * percentageSize);
                    break;
            }

            APPBARDATA abd = new APPBARDATA();
            abd.cbSize = Marshal.SizeOf(abd);
            abd.hWnd = this.Handle;
            if (!initialized)
            {
                // The same string yields the same id within the session; the shell sends notices
                // with that id and the notice code in lParam.
                fCallBack = RegisterWindowMessage("AppBarMessage");
                abd.uCallbackMessage = fCallBack;
                SHAppBarMessage((int)ABMsg.Abm_New, ref abd);

                initialized = true;
                CreateAppBar();
            }
            else
            {
                SHAppBarMessage((int)ABMsg.Abm_Remove, ref abd);
                initialized = false;
            }
        }
        /// <summary>
        /// Proposes a full-length strip along the edge, lets the shell adjust it, restores the
        /// bar's thickness on the inner side, then commits it and moves the window there.
        /// </summary>
        private void CreateAppBar()
        {
            if (!mustRegister)
                return;
            APPBARDATA abd = new APPBARDATA();
            abd.cbSize = Marshal.SizeOf(abd);
            abd.hWnd = this.Handle;
            abd.uEdge = (int)edge;

            if (edge == Edge.Left || edge == Edge.Right)
            {
                abd.rc.top = 0;
                abd.rc.bottom = Screen.PrimaryScreen.Bounds.Height;
                if (edge == Edge.Left)
                {
                    abd.rc.left = 0;
                    abd.rc.right = abd.rc.left + Width;
                }
                else
                {
                    abd.rc.right = Screen.PrimaryScreen.Bounds.Width;
                    abd.rc.left = abd.rc.right - Width;
                }
            }
            else
            {
                abd.rc.left = 0;
                abd.rc.right = Screen.PrimaryScreen.Bounds.Width;
                if (edge == Edge.Top)
                {
                    abd.rc.top = 0;
                    abd.rc.bottom = abd.rc.top + this.Height;
                }
                else
                {
                    abd.rc.bottom = Screen.PrimaryScreen.Bounds.Height;
                    abd.rc.top = Screen.PrimaryScreen.Bounds.Height - Height;
                }
            }
            // For a 384-pixel right bar on a 1920x1080 screen the proposal is left 1536, right
            // 1920. If another bar holds the rightmost 40 pixels, the shell may pull right in to
            // 1880. The switch below then sets left to 1496, keeping the width at 384.
            uint u = SHAppBarMessage((int)ABMsg.Abm_QueryPos, ref abd);

            switch (edge)
            {
                case Edge.Left:
                    abd.rc.right = abd.rc.left + Width;
                    break;
                case Edge.Right:
                    abd.rc.left = abd.rc.right - Width;
                    break;
                case Edge.Top:
                    abd.rc.bottom = abd.rc.top + this.Height;
                    break;
                case Edge.Bottom:
                    abd.rc.top = abd.rc.bottom - Height;
                    break;
            }
            // SetPos may adjust the rectangle again, so MoveWindow uses the values it returns.
            u = SHAppBarMessage((int)ABMsg.Abm_SetPos, ref abd);
            MoveWindow(abd.hWnd, abd.rc.left, abd.rc.top, abd.rc.right - abd.rc.left, abd.rc.bottom - abd.rc.top, true);
        }
        /// <summary>
        /// Only a position-changed notice on the callback id triggers a recompute, and every
        /// message still reaches the base form.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (!mustRegister)
            {
                base.WndProc(ref m);
                return;
            }
            if (m.Msg == fCallBack)
            {
                IntPtr lParam = m.LParam;
                if (lParam.ToInt32() == (int)ABNotify.Abn_PosChanged)
                    CreateAppBar();
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Removing the sizing frame and caption leaves a borderless strip. The extended style is
        /// replaced, not combined, giving a tool window that stays off the taskbar and does not
        /// take activation on click.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                if (!mustRegister)
                {
                    return base.CreateParams;
                }
                CreateParams param = base.CreateParams;
                param.Style &= ~WS_THICKFRAME;
                param.Style &= ~WS_CAPTION;
                param.ExStyle = WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW;
                return param;
            }
        }
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            RegisterBar();
        }
        /// <summary>
        /// With initialized still true, this call sends the remove message so the shell frees the
        /// reserved area.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            RegisterBar();
        }
        /// <summary>
        /// Returns early until registration, so the size change RegisterBar makes before the
        /// new-bar message does not reach the shell.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (!initialized)
                return;
            CreateAppBar();
        }
   }
}
