/*
 * Paints the title strip: the current BackColor fill, a close image loaded from the assembly
 * resources near the bottom-right corner, and the title at (3,3). A mouse press inside the image
 * calls CloseOut on the owning FoldingPanel. Drawing and hit testing use the same
 * getBmpLocX/getBmpLocY, so they stay aligned.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

namespace MyLibrary.Controls
{
	/// <summary>
	/// HeadPanel 仿VS.NET折叠面板之标题栏。
	/// </summary>
	internal class HeadPanel : Panel
	{
		#region 成员变量
		/// <summary>
		/// The image size in pixels, used both for drawing and for the hit rectangle.
		/// </summary>
		private const int BMP_WIDTH       = 13;
		private const int BMP_HEIGHT      = 13;
		private Image     closeImg;
		private FoldingPanel basePanel;
		private string    title;
		#endregion
		#region 属性
		/// <summary>
		/// 浮动面板的标题。
		/// </summary>
		[Description("浮动面板的标题。")]
		[Category("Apperence")]
		[Browsable(true)]
		public string Title
		{
			get { return title; }
			set { title = value; Invalidate(); }
		}
		#endregion
		#region 构造器
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// 面板所依靠的父窗体。
		/// </summary>
		[Description("面板所依靠的父窗体。")]
		[Category("Apperence")]
		[Browsable(true)]
		public HeadPanel()
		{
			InitializeComponent();
			if(null == title || 0 == title.Length)
				title = "";
			ResourceManager res = new ResourceManager("MyLibrary.Controls.HeadPanel", Assembly.GetExecutingAssembly());
			closeImg = (Image)res.GetObject("closeImage");
			// This is the inactive color; FoldingPanel switches it to ActiveCaption on enter or
			// click.
			this.BackColor = SystemColors.ControlLight;
		}
		public HeadPanel(FoldingPanel basePanel) : this()
		{
			this.basePanel = basePanel;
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
			components = new System.ComponentModel.Container();
			this.Height = 18;
		}
		#endregion
		#region 事件；OnXXX
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// Filling with BackColor lets the owner's color changes show after Invalidate.
			using(SolidBrush brush = new SolidBrush(this.BackColor))
				g.FillRectangle(brush, 0, 0, this.Width, this.Height);
			g.DrawImage(closeImg, getBmpLocX(), getBmpLocY(), BMP_WIDTH, BMP_HEIGHT);
				
			if(null != title && 0 != title.Length)
			{
				g.DrawString(title, this.Font, Brushes.Black, 3, 3);
			}
			base.OnPaint(e);
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Presses outside the image only reach the base handler.
			if(isInCloseBmp(e.X, e.Y))
			{
				basePanel.CloseOut();
			}
			base.OnMouseDown (e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
		}
		#endregion
		#region 相关
		private bool isInCloseBmp(int x, int y)
		{
			// Rectangle.Contains includes the left and top edges but excludes the right and bottom
			// ones.
			return new Rectangle(getBmpLocX(), getBmpLocY(), BMP_WIDTH, BMP_HEIGHT).Contains(x, y);
		}
		private int getBmpLocX()
		{
			// A width of 200 gives 200-3-13=184, so the image spans x 184 to 196.
			return Width - 3 - BMP_WIDTH;
		}
		private int getBmpLocY()
		{
			// A height of 18 gives 18-3-13=2, so the image spans y 2 to 14.
			return Height - 3 - BMP_HEIGHT;
		}
		#endregion
	}
}
