using System;
using System.Windows.Forms;
using System.Drawing;
using SELTANIA.Vision.Recognition;

namespace SELTANIA.Vision.Util 
{
/**
 *  This class displays the evolution of the recognition in the debug mode.
 */
public class DebugFrame  : Form {
	/**
	 * A global instance of this class.
	 */
	public static DebugFrame defaultInstance = new DebugFrame();

	/// <summary>
	/// Created as ImagePanel so the constructor can cast it and set parentFrame, which OnPaint
	/// needs.
	/// </summary>
	protected Panel panel1 = new  ImagePanel();
	protected Button button1 = new Button();
	protected Label label1 = new Label();
	protected bool exit = false;
	protected RImage rimage = null;
	protected Line[] lines = null;
	protected Vector points = null;

	class ImagePanel : Panel {
		public DebugFrame parentFrame;

		protected override void OnPaint (PaintEventArgs e) {

			Graphics g = e.Graphics;
			// erease background
			g.FillRectangle( Brushes.White, new Rectangle(0, 0, 100, 100));
			if (parentFrame.rimage != null)
				g.DrawImage (parentFrame.rimage.getImage (), new PointF(0f,0f) ) ;

			// Each show overload sets either points or lines and clears the other, so only one
			// kind is drawn.
			if (parentFrame.points != null) {
				for (int i = 0; i < parentFrame.points.size (); i ++) {
					RPoint p = (RPoint)parentFrame.points.elementAt (i);
					// Each point is drawn as a single red pixel.
					g.FillRectangle (Brushes.Red, new Rectangle ( (int)p.x, (int)p.y, 1, 1));
				}
			}

			if (parentFrame.lines != null) {
				for (int i = 0; i < parentFrame.lines.GetLength (0); i ++) {
					if (parentFrame.lines[i] != null) g.DrawLine(Pens.Red, (int) parentFrame.lines[i].x1, (int) parentFrame.lines[i].y1, (int) parentFrame.lines[i].x2, (int) parentFrame.lines[i].y2);
				}
			}

		}


	}

	public DebugFrame() {
		SuspendLayout();

		((ImagePanel)panel1).parentFrame = this;
		panel1.Location = new Point (6, 30);
		panel1.Name = "panel";
		panel1.Size = new Size(380,400);

		button1.Location = new Point (5, 464);
		button1.Text = "next";
		button1.Size = new Size(70,22);
		button1.Click += new System.EventHandler(btnExitClick);

		label1.Location = new Point (85, 470);
		label1.Size = new Size (300, 16);

		this.ClientSize = new Size (700, 500);
		this.Controls.AddRange (new Control[] {panel1, label1, button1});
		this.Text = "Debug window";

		this.ResumeLayout(false);
	}


	/**
	 * Displays an image in the debug window along with a line.
	 * @param i the image.
	 * @param l line to be displayed in the image.
	 * @param t the caption of the window.
	 */
	public void show (RImage i, Line l, string t) {
		// A null l gives an array holding one null entry, which OnPaint skips.
		show (i, new Line[] {l}, t);
	}


	/**
	 * Displays an image in the debug window allong with a few lines.
	 * @param i the image.
	 * @param l array of lines to be displayed in the image.
	 * @param t the caption of the window.
	 */
	public void show (RImage i, Line[] l, string t) {
		rimage = i;
		lines = l;
		points = null;
		label1.Text = t;
		Location = new Point(0, 0);
		StartPosition = FormStartPosition.Manual;
		// Blocks until the next button hides the form. exit is cleared again after the dialog
		// returns.
		ShowDialog();
		exit = false;
		Refresh();
	}

	/**
	 * Displays an image in the debug window allong with a few points.
	 * @param i the image.
	 * @param ps vector of points to be displayed in the image.
	 * @param t the caption of the window.
	 */
	public void show (RImage i, Vector ps, string t) {
		rimage = i;
		points = ps;
		lines = null;
		label1.Text = t;
		Location = new Point(0, 0);
		StartPosition = FormStartPosition.Manual;
		ShowDialog();
		exit = false;
		Refresh();
	}


	/// <summary>
	/// Hiding the modal form ends ShowDialog in the show call that is waiting.
	/// </summary>
	private void btnExitClick(System.Object sender, System.EventArgs e) {
		exit = true;
		Hide();
	}
}
}
