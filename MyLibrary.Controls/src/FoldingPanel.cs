/*
 * A panel that keeps an 18-pixel header strip docked along its top, showing the title and a close
 * image. The constructor builds the header through init, and Title is forwarded to it. Focus and
 * clicks recolor the header to show an active or inactive state. Close clears the panel's children
 * and raises Closed; if a BaseForm is set, it also removes the panel from that form and disposes
 * it. A press on the header's close image goes through CloseOut, which only raises Closed and
 * leaves any removal to the handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyLibrary.Controls
{
	/// <summary>
	/// FoldingPanel 仿VS.NET折叠面板封装。
	/// </summary>
	public class FoldingPanel : Panel
	{
		#region 成员变量
		/// <summary>
		/// Keys into the inherited Events handler list, one object per event, created once in the
		/// static constructor and shared by all instances.
		/// </summary>
		private      static readonly object EventClosed;
		private      static readonly object EventCreated;
		private		 HeadPanel headPanel;
        private      Form baseForm;
		/// <summary>
		/// Kept here as well as in the header so the value survives even when no header exists yet.
		/// </summary>
		private		 string title; //客户区标题
		#endregion
		#region 事件
		/// <summary>
		/// 当折叠面板关闭时发生。
		/// </summary>
		[Description("当折叠面板关闭时发生。")]
		[Browsable(true)]
		public event EventHandler Closed
		{
			add { Events.AddHandler(EventClosed, value); }
			remove { Events.RemoveHandler(EventClosed, value); }
		}
		[Description("当创建面板时发生。")]
		[Browsable(true)]
		public event EventHandler Created
		{
			add     { Events.AddHandler(EventCreated, value); }
			remove  { Events.RemoveHandler(EventCreated, value); }
		}
		#endregion
		#region 静态构造器
		static FoldingPanel()
		{
			EventClosed           = new object();
			EventCreated          = new object();
		}
		#endregion
		#region 属性
		/// <summary>
		/// 折叠面板的标题。.
		/// </summary>
		[Description("折叠面板的标题。.")]
		[Browsable(true)]
		public String Title
		{
			get { return title; }
			set
			{
				title = value;
				if(null != headPanel)
					headPanel.Title = value;
			}
		}
		/// <summary>
		/// 折叠面板的父窗体容器。
		/// </summary>
		[Description("折叠面板的父窗体容器。")]
		[Browsable(true)]
		public Form BaseForm
		{
			get { return baseForm; }
			// Only Close reads this; when it is null, Close leaves the panel in place.
			set { baseForm = value; }
		}
		#endregion
		#region 构造器 定义
		
		private System.ComponentModel.Container components = null;
		public FoldingPanel()
		{
			InitializeComponent();
			init();
			OnCreateControl();
		}
		public FoldingPanel(String title) : this()
		{
			this.Title = title;
		}
		public FoldingPanel(String title, Form baseForm) : this(title)
		{
			this.BaseForm = baseForm;
		}
		#endregion
		#region 方法封装
		public void Close()
		{
			// The header is removed along with the content, so Closed handlers see an empty panel.
			Controls.Clear();
			OnClosed(new EventArgs());

			// Without a BaseForm the panel stays in its parent, emptied but not disposed.
			if(null == baseForm) return;
			baseForm.Controls.Remove(this);
			base.Dispose();
		}
		internal void CloseOut()
		{
			// Called by the header's close image, so only the event is raised and nothing is
			// cleared or removed.
			OnClosed(new EventArgs());
		}
		#endregion
		#region 初始化
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.ResumeLayout(false);

		}
		private void init()
		{
			// The back-reference lets a press on the close image reach CloseOut.
			headPanel = new HeadPanel(this);
			headPanel.Location = new Point(0,0);
			headPanel.Dock     = DockStyle.Top;
			headPanel.Title    = title;
			OnResize(System.EventArgs.Empty);
			Controls.Add(headPanel);
		}
		#endregion
		#region 事件：OnXXX
		protected override void OnResize(EventArgs e)
		{
			// The height matches the 18 set in HeadPanel.InitializeComponent, and the width
			// follows the panel, so resizing to 200 gives a 200x18 header.
			headPanel.Height = 18;
			headPanel.Width  = this.Width;
			headPanel.Invalidate();
			base.OnResize (e);
		}
		protected override void OnEnter(EventArgs e)
		{
			// ActiveCaption marks the panel as active, and OnLeave restores ControlLight.
			headPanel.BackColor = SystemColors.ActiveCaption;
			headPanel.Invalidate();
			base.OnEnter(e);
		}
		protected override void OnLeave(EventArgs e)
		{
			headPanel.BackColor = SystemColors.ControlLight;
			headPanel.Invalidate();
			base.OnLeave(e);
		}
		protected override void OnClick(EventArgs e)
		{
			headPanel.BackColor = SystemColors.ActiveCaption;
			headPanel.Invalidate();
			base.OnClick(e);
		}
		protected virtual void OnClosed(EventArgs e)
		{
			// This is null when no handler has subscribed, so the event is skipped.
			EventHandler handler = (EventHandler)Events[EventClosed];
			if(null != handler)
			{
				handler(this, e);
			}
		}
		protected override void OnCreateControl()
		{
			EventHandler handler = (EventHandler)Events[EventCreated];
			if(null != handler)
			{
				handler(this, System.EventArgs.Empty);
			}
			base.OnCreateControl();
		}
		#endregion
	}
}
