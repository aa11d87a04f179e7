/*
 * Aligns a near-infrared image with a visible image by finding the pixel offset (x, y) between
 * them, and shows the overlap so it can be checked by eye. Each offset is applied by cropping both
 * images to their shared region. The crops are then either blended for display in
 * imageBoxCalibration, or one channel is subtracted from the other and the share of near-black
 * pixels is scored. Arrow buttons nudge the offset by a step and redraw. The auto routine, which
 * also runs from OnLoad, takes a vector from the native AwME estimator, keeps the best-scoring
 * offset and refines it one pixel at a time. The crop and channel fields are scratch space that
 * ShowCalibration, FindMatch and the auto routine each fill and then dispose.
 */
#region

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.UI;

#endregion

namespace DalvoVel.WinForms
{
    public class AwAlignment : Form
    {
        /// <summary>
        /// Matches the no-argument, void signature of ShowDialog and CloseDialog so they can be
        /// posted with BeginInvoke.
        /// </summary>
        public delegate void InvokeDelegate();

        /// <summary>
        /// When true, the auto routine skips showing and closing the AwWait dialog.
        /// </summary>
        private bool m_bSilent;
        /// <summary>
        /// Source images set by the caller. Every drawing and scoring path returns without work
        /// while either one is null.
        /// </summary>
        public Image<Bgr, byte> Nir_Image;
        public Image<Bgr, byte> Vis_Image;
        /// <summary>
        /// Single-channel composite shown for channel indices 0 to 2, and the difference image that
        /// FindMatch scores.
        /// </summary>
        public Image<Gray, Byte> Comp_Image_grey;
        /// <summary>
        /// Colour blend shown when the "RGB" item (index 3) is selected.
        /// </summary>
        public Image<Bgr, byte> Comp_Image_color;

        /// <summary>
        /// Per-call crops of the NIR and visible images. They are disposed and set to null at the
        /// end of each call.
        /// </summary>
        private Image<Bgr, byte> nircroped;

        private Image<Bgr, byte> viscroped;

        //2 tone variables
        private Image<Gray, Byte>[] ir_channel;

        //2 tone variables
        private Image<Gray, Byte>[] rgb_channel;

        /// <summary>
        /// Offset of the visible image relative to the NIR image. The arrow buttons clamp it to
        /// plus or minus half the image width and height. The auto routine resets an axis to 0 when
        /// it reaches half the cropped size.
        /// </summary>
        public int x = 0;
        public int y = 0;

        /// <summary>
        /// When true, the one-time 0.25 zoom on the first draw is skipped.
        /// </summary>
        public bool m_bVideoMode = false;

        public int m_CalibIndx = 0;
        /// <summary>
        /// Set only by the OK button, so the caller can tell an accepted offset from a cancel.
        /// </summary>
        public bool m_bUpdate_match = false;

        /// <summary>
        /// Selects the difference view instead of the blend in ShowCalibration.
        /// </summary>
        public bool m_checkme = false;
        private bool m_AutoMe = false;

        //selection holder
        private int m_dStartX;
        private int m_dEndX;
        private int m_dStartY;
        private int m_dEndY;
        private bool m_bStartDragging;

        /// <summary>
        /// Last channel index drawn. It starts at 1 to match the index the constructor gives
        /// comboBoxCalibrate, so that assignment does not trigger a redraw.
        /// </summary>
        private int m_SelectedIndx = 1;

        /// <summary>
        /// Pixels moved per arrow click. The constructor replaces this initial value with the
        /// spinner value (designer default 10, range 1 to 40).
        /// </summary>
        private int m_pixelshift = 4;
        /// <summary>
        /// True until the first ShowCalibration finishes, so the initial zoom is applied only once.
        /// </summary>
        private bool m_firstrun = true;
        /// <summary>
        /// Wait dialog shown during auto calibration. It is recreated after each close because a
        /// closed modeless form cannot be shown again.
        /// </summary>
        private AwWait m_cWait = new AwWait();

        private double m_dDelta = 1.0;


        public AwAlignment()
        {
            InitializeComponent();
            // Index 1 picks the "G" item. This raises SelectedIndexChanged, but the value equals
            // m_SelectedIndx, so no redraw happens.
            comboBoxCalibrate.SelectedIndex = m_SelectedIndx;

            //two tone alocations
            ir_channel = new Image<Gray, Byte>[3];
            // Placeholder arrays of three null slots. Each drawing or scoring call replaces them
            // with the planes from Split.
            rgb_channel = new Image<Gray, Byte>[3];

            // Raises comboBoxCalibSetMode_SelectedIndexChanged once during construction. The
            // images are still null then, so ShowCalibration returns at once.
            comboBoxCalibSetMode.SelectedIndex = m_CalibIndx;

            m_pixelshift = decimal.ToInt32(numericUpDownPixels.Value);

            WindowState = FormWindowState.Maximized;
        }

        public void ShowCalibration()
        {
            if (Nir_Image != null && Vis_Image != null)
            {
                textBoxXc.Text = x + "";
                textBoxYc.Text = y + "";

                // The four branches cover every sign combination of x and y. A positive value
                // trims the visible image at the start of that axis, and a negative value trims
                // the NIR image there. Both crops always share the size (Cols - |x|) by (Rows -
                // |y|).
                try //inerpret global x and y into crop data set
                {
                    if (x >= 0 && y >= 0)
                    {
                        // For x >= 0 and y >= 0, visible pixel (i + x, j + y) lines up with NIR
                        // pixel (i, j). With 640x480 images and x = 10, y = 5, the crops are
                        // visible (10, 5, 630, 475) and NIR (0, 0, 630, 475).
                        viscroped = Vis_Image.Copy(new Rectangle(Math.Abs(x), Math.Abs(y), Vis_Image.Cols - Math.Abs(x), Vis_Image.Rows - Math.Abs(y)));
                        nircroped = Nir_Image.Copy(new Rectangle(0, 0, Nir_Image.Cols - Math.Abs(x), Nir_Image.Rows - Math.Abs(y)));
                    }
                    else if (x < 0 && y < 0)
                    {
                        viscroped = Vis_Image.Copy(new Rectangle(0, 0, Vis_Image.Cols - Math.Abs(x), Vis_Image.Rows - Math.Abs(y)));
                        nircroped = Nir_Image.Copy(new Rectangle(Math.Abs(x), Math.Abs(y), Nir_Image.Cols - Math.Abs(x), Nir_Image.Rows - Math.Abs(y)));
                    }
                    else if (x < 0)
                    {
                        // Only x is negative here. For x = -8, y = 3 on 640x480, the crops are
                        // visible (0, 3, 632, 477) and NIR (8, 0, 632, 477).
                        viscroped = Vis_Image.Copy(new Rectangle(0, Math.Abs(y), Vis_Image.Cols - Math.Abs(x), Vis_Image.Rows - Math.Abs(y)));
                        nircroped = Nir_Image.Copy(new Rectangle(Math.Abs(x), 0, Nir_Image.Cols - Math.Abs(x), Nir_Image.Rows - Math.Abs(y)));
                    }
                    else if (y < 0)
                    {
                        viscroped = Vis_Image.Copy(new Rectangle(Math.Abs(x), 0, Vis_Image.Cols - Math.Abs(x), Vis_Image.Rows - Math.Abs(y)));
                        nircroped = Nir_Image.Copy(new Rectangle(0, Math.Abs(y), Nir_Image.Cols - Math.Abs(x), Nir_Image.Rows - Math.Abs(y)));
                    }
                    //showing image
                    if (comboBoxCalibrate.SelectedIndex == 3)
                    {
                        // The image currently in the box is disposed before it is replaced, so
                        // each redraw frees the previous composite's pixel buffer.
                        if (imageBoxCalibration.Image != null)
                            imageBoxCalibration.Image.Dispose();
                        if (Comp_Image_color != null)
                            Comp_Image_color.Dispose();
                        if (imageBoxCalibration.Image != null)
                            imageBoxCalibration.Image.Dispose();

                        Comp_Image_color = nircroped.AddWeighted(viscroped, 0.5, 0.5, 0.0);
                        imageBoxCalibration.Image = Comp_Image_color;
                        // Zooming only on the first draw keeps the pan and zoom the user sets on
                        // later redraws.
                        if (m_firstrun == true && (m_bVideoMode == false))
                        {
                            imageBoxCalibration.SetZoomScale(0.25, new Point(0, 0));
                        }
                    }
                    else
                    {
                        // Split returns the planes in Bgr order, so SelectedIndex 0, 1 and 2 pick
                        // B, G and R, matching the combo items.
                        ir_channel = nircroped.Split();
                        rgb_channel = viscroped.Split();

                        if (imageBoxCalibration.Image != null)
                            imageBoxCalibration.Image.Dispose();
                        if (Comp_Image_grey != null)
                            Comp_Image_grey.Dispose();

                        // Check mode shows the saturated difference between the two planes. Pixels
                        // where the minuend is not brighter become 0, so well-aligned areas look
                        // dark.
                        if (m_checkme == true)
                        {
                            // checkBoxSwap is hidden and disabled in the designer, so unless code
                            // elsewhere changes it, the visible-minus-NIR order is used.
                            if (checkBoxSwap.Checked)
                                Comp_Image_grey = ir_channel[comboBoxCalibrate.SelectedIndex].Sub(rgb_channel[comboBoxCalibrate.SelectedIndex]);
                            else
                                Comp_Image_grey = rgb_channel[comboBoxCalibrate.SelectedIndex].Sub(ir_channel[comboBoxCalibrate.SelectedIndex]);

                            FindMatchQuality(Comp_Image_grey);
                        }
                        else
                        {
                            if (checkBoxSwap.Checked)
                            {
                                Comp_Image_grey = rgb_channel[comboBoxCalibrate.SelectedIndex].AddWeighted(ir_channel[comboBoxCalibrate.SelectedIndex], 0.5, 0.5, 0.0);
                            }
                            else
                            {
                                Comp_Image_grey = ir_channel[comboBoxCalibrate.SelectedIndex].AddWeighted(rgb_channel[comboBoxCalibrate.SelectedIndex], 0.5, 0.5, 0.0);
                            }
                        }

                        if (imageBoxCalibration.Image != null)
                            imageBoxCalibration.Image.Dispose();

                        imageBoxCalibration.Image = Comp_Image_grey;

                        if (m_firstrun == true && (m_bVideoMode == false))
                        {
                            imageBoxCalibration.SetZoomScale(0.25, new Point(0, 0));
                        }
                    }
                }
                finally
                {
                    // Runs even if a crop or split throws, so the scratch fields end up null in
                    // both cases, as FindMatch and the auto routine expect.
                    if (m_firstrun == true)
                        m_firstrun = false;

                    viscroped.Dispose();
                    viscroped = null;
                    nircroped.Dispose();
                    nircroped = null;

                    if (ir_channel != null && rgb_channel != null)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            ir_channel[i].Dispose();
                            rgb_channel[i].Dispose();
                        }
                        ir_channel = null;
                        rgb_channel = null;
                    }
                }
                // Forces a collection after each redraw and waits for finalizers, so image
                // wrappers dropped here are finalized before the method returns.
                imageBoxCalibration.Invalidate();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Native estimator entry points in AwME.dll, called with the cdecl convention. Both calls
        /// pass the padded row length as the stride, and the estimated vector comes back through Vx and Vy.
        /// </summary>
        [DllImport("AwME.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode,
            ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = true)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int me_create(int width, int height, int stride_in);

        [DllImport("AwME.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode,
            ExactSpelling = false, SetLastError = true, PreserveSig = true, BestFitMapping = true)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int me_estimate(byte[] cur, byte[] refp, ref int Vx, ref int Vy);

        
        // Percentage of pixels that are nearly black
        private double FindMatchQuality(Image<Gray, Byte> image)
        {
            // Lookup table mapping pixel values 0 to 10 to 1 and all others to 0, so counting
            // becomes a single table read per pixel.
            byte[] loockup = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                if (i <= 10)
                    loockup[i] = 1;
                else
                    loockup[i] = 0;
            }

            int sum = 0;
            byte[,,] ima = image.Data;
            // Reads only channel 0 of Data, which is the only channel of a grey image.
            for (int iloop = image.Height - 1; iloop >= 0; iloop--)
            {
                for (int jloop = image.Width - 1; jloop >= 0; jloop--)
                {
                    sum += loockup[ima[iloop, jloop, 0]];
                }
            }
            // Returns the near-black share as a percentage. For a 100x100 image with 2500 pixels
            // at or below 10, the result is 2500 / 10000 * 100 = 25.0. An image with zero rows or
            // columns gives 0/0, which is NaN.
            return (((double)sum) / ((double)image.Height * (double)image.Width)) * 100.0;
        }

        private void buttonL_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            buttonL.Enabled = false;
            // Decreases x by one step and clamps it at minus half the visible width. With Cols =
            // 640, x = -315 and a step of 10, x becomes -325 and is clamped to -320.
            x -= m_pixelshift;
            if (x < -(Vis_Image.Cols / 2))
                x = -(Vis_Image.Cols / 2);

            ShowCalibration();
            // The button stays disabled while the UI thread sleeps one second after the redraw.
            System.Threading.Thread.Sleep(1000);
            buttonL.Enabled = true;

            Cursor.Current = Cursors.Default;
        }

        private void buttonR_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            buttonR.Enabled = false;
            // Mirror of buttonL: increases x and clamps it at plus half the visible width.
            x += m_pixelshift;
            if (x > Vis_Image.Cols / 2)
                x = Vis_Image.Cols / 2;

            ShowCalibration();
            System.Threading.Thread.Sleep(1000);
            buttonR.Enabled = true;

            Cursor.Current = Cursors.Default;
        }

        private void buttonD_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            buttonD.Enabled = false;
            // Decreases y by one step and clamps it at minus half the visible height.
            y -= m_pixelshift;
            if (y < -(Vis_Image.Rows / 2))
                y = -(Vis_Image.Rows / 2);

            ShowCalibration();
            System.Threading.Thread.Sleep(1000);
            buttonD.Enabled = true;

            Cursor.Current = Cursors.Default;
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            buttonUp.Enabled = false;
            // Increases y by one step and clamps it at plus half the visible height.
            y += m_pixelshift;
            if (y > Vis_Image.Rows / 2)
                y = Vis_Image.Rows / 2;

            ShowCalibration();
            System.Threading.Thread.Sleep(1000);
            buttonUp.Enabled = true;

            Cursor.Current = Cursors.Default;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            m_bUpdate_match = true;
            // Reads the offset back from the read-only text boxes, which hold the values
            // ShowCalibration last wrote.
            x = Convert.ToInt32(textBoxXc.Text);
            y = Convert.ToInt32(textBoxYc.Text);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes without setting m_bUpdate_match or DialogResult.OK, so the caller sees the
            // dialog as not accepted.
            Close();
        }

        private void comboBoxCalibrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Redraws only on a real change of channel. This also skips the event raised by the
            // constructor's assignment.
            if (comboBoxCalibrate.SelectedIndex != m_SelectedIndx)
            {
                m_SelectedIndx = comboBoxCalibrate.SelectedIndex;
                ShowCalibration();
            }
        }

        private void numericUpDownPixels_ValueChanged(object sender, EventArgs e)
        {
            // The spinner's designer range is 1 to 40, so the step is never zero or negative.
            m_pixelshift = decimal.ToInt32(numericUpDownPixels.Value);
        }

        private void StartInvoke()
        {
            // Posts the wait dialog to the message queue, then pumps messages so it appears before
            // the long estimation blocks the UI thread.
            BeginInvoke(new InvokeDelegate(ShowDialog));
            Application.DoEvents();
        }

        private void EndInvoke()
        {
            // Posted rather than called directly, so the dialog closes after any queued messages
            // are handled.
            BeginInvoke(new InvokeDelegate(CloseDialog));
        }

        /// <summary>
        /// Has the same signature as Form.ShowDialog(), so a call through an AwAlignment reference
        /// reaches this modeless wait display instead.
        /// </summary>
        public void ShowDialog()
        {
            m_cWait.Show(this);
        }

        public void CloseDialog()
        {
            m_cWait.Close();
            // A fresh AwWait replaces the closed one so the next StartInvoke has a form it can
            // show.
            m_cWait = new AwWait();
        }

        /// <summary>
        /// Finds an offset in three stages. First it scores the current offset. Then it applies the
        /// native estimator's vector to the offset and keeps that result if it scores higher.
        /// Finally it hill-climbs one pixel at a time. The result is written to x and y, and the
        /// view is redrawn.
        /// </summary>
        public void buttonAutoCalib_Click(object sender, EventArgs e)
        {
            if (!BSilent)
            {
                StartInvoke();
            }

            m_AutoMe = true;
            int bestx = 0;
            int besty = 0;

            Image<Ycc, Byte> ir_channel_n = null;
            Image<Ycc, Byte> visible_n = null;

            double matchfind;

            // cal holds the best offset found so far and its score. It starts at the current
            // offset.
            CalibrationItem cal = new CalibrationItem(0.0, 0, 0);

            // Find X * Y
            cal.X = x;
            cal.Y = y;

            cal.CalibMatch = FindMatch(x, y);

            int width = 0;
            int height = 0;

            // The loop body runs exactly once.
            for (int t = 0; t < 1; t++)
            {
                try
                {
                    if (Nir_Image != null && Vis_Image != null)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        if (x >= 0 && y >= 0)
                        {
                            viscroped =
                                Vis_Image.Copy(new Rectangle(Math.Abs(x), Math.Abs(y), Vis_Image.Cols - Math.Abs(x),
                                    Vis_Image.Rows - Math.Abs(y)));
                            nircroped =
                                Nir_Image.Copy(new Rectangle(0, 0, Nir_Image.Cols - Math.Abs(x),
                                    Nir_Image.Rows - Math.Abs(y)));
                        }
                        else if (x < 0 && y < 0)
                        {
                            viscroped = Vis_Image.Copy(new Rectangle(0, 0, Vis_Image.Cols - Math.Abs(x),
                                Vis_Image.Rows - Math.Abs(y)));
                            nircroped =
                                Nir_Image.Copy(new Rectangle(Math.Abs(x), Math.Abs(y), Nir_Image.Cols - Math.Abs(x),
                                    Nir_Image.Rows - Math.Abs(y)));
                        }
                        else if (x < 0)
                        {
                            viscroped = Vis_Image.Copy(new Rectangle(0, Math.Abs(y), Vis_Image.Cols - Math.Abs(x),
                                    Vis_Image.Rows - Math.Abs(y)));
                            nircroped = Nir_Image.Copy(new Rectangle(Math.Abs(x), 0, Nir_Image.Cols - Math.Abs(x),
                                    Nir_Image.Rows - Math.Abs(y)));
                        }
                        else if (y < 0)
                        {
                            viscroped = Vis_Image.Copy(new Rectangle(Math.Abs(x), 0, Vis_Image.Cols - Math.Abs(x),
                                    Vis_Image.Rows - Math.Abs(y)));
                            nircroped = Nir_Image.Copy(new Rectangle(0, Math.Abs(y), Nir_Image.Cols - Math.Abs(x),
                                    Nir_Image.Rows - Math.Abs(y)));
                        }

                        ir_channel = nircroped.Split();
                        rgb_channel = viscroped.Split();

                        // The crop size at the starting offset gives the bounds for the refinement
                        // steps below. If either image is null, both stay 0 and no neighbour is
                        // tried.
                        width = ir_channel[1].Cols;
                        height = ir_channel[1].Rows;

                        if (comboBoxCalibrate.SelectedIndex == 3)
                        {
                            // The full images go through Ycc into grey planes 0. Note the
                            // crossing: visible_n is built from Nir_Image and ends in
                            // ir_channel[0], while ir_channel_n comes from Vis_Image and ends in
                            // rgb_channel[0].
                            visible_n = new Image<Ycc, byte>(new Size(Nir_Image.Cols, Nir_Image.Rows));
                            ir_channel_n = new Image<Ycc, byte>(new Size(Vis_Image.Cols, Vis_Image.Rows));

                            visible_n.ConvertFrom(Nir_Image);
                            ir_channel_n.ConvertFrom(Vis_Image);

                            ir_channel[0].ConvertFrom(visible_n);
                            rgb_channel[0].ConvertFrom(ir_channel_n);

                            // me_create gets the plane's width, height and row stride, then
                            // me_estimate compares the blurred visible plane (cur) against the NIR
                            // plane (refp).
                            me_create(ir_channel[0].Cols, ir_channel[0].Rows, ir_channel[0].MIplImage.WidthStep);
                            rgb_channel[0] = rgb_channel[0].SmoothBlur(10, 10, true);

                            
                            me_estimate(rgb_channel[0].Bytes, ir_channel[0].Bytes, ref bestx, ref besty);
                        }
                        else
                        {
                            // Single-channel path: the estimator runs on the selected B, G or R
                            // plane of both crops, after me_create is set up with that plane's
                            // size and stride.
                            me_create(ir_channel[comboBoxCalibrate.SelectedIndex].Cols, ir_channel[comboBoxCalibrate.SelectedIndex].Rows, ir_channel[comboBoxCalibrate.SelectedIndex].MIplImage.WidthStep);
                            me_estimate(rgb_channel[comboBoxCalibrate.SelectedIndex].Bytes, ir_channel[comboBoxCalibrate.SelectedIndex].Bytes, ref bestx, ref besty);
                        }

                        // The estimated vector is added to the offset. An axis that reaches half
                        // the crop size is reset to 0. For example, with 630 columns, x = 10 and
                        // bestx = 310, x becomes 320, which is at least 315, so x is set to 0.
                        x += bestx;
                        if (comboBoxCalibrate.SelectedIndex == 3)
                        {
                            if (Math.Abs(x) >= visible_n.Cols / 2)
                                x = 0;
                        }
                        else
                        {
                            if (Math.Abs(x) >= ir_channel[comboBoxCalibrate.SelectedIndex].Cols / 2)
                                x = 0;
                        }

                        y += besty;
                        if (comboBoxCalibrate.SelectedIndex == 3)
                        {
                            if (Math.Abs(y) >= visible_n.Rows / 2)
                                y = 0;
                        }
                        else
                        {
                            if (Math.Abs(y) >= ir_channel[comboBoxCalibrate.SelectedIndex].Rows / 2)
                                y = 0;
                        }
                    }
                }
                finally
                {
                    // Releases the Ycc buffers, crops and planes whether or not the estimator path
                    // threw.
                    if (comboBoxCalibrate.SelectedIndex == 3 && visible_n != null && ir_channel_n != null)
                    {
                        visible_n.Dispose();
                        ir_channel_n.Dispose();
                    }

                    if (viscroped != null)
                        viscroped.Dispose();
                    viscroped = null;
                    if (nircroped != null)
                        nircroped.Dispose();
                    nircroped = null;

                    if (ir_channel != null && rgb_channel != null)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (ir_channel[i] != null)
                                ir_channel[i].Dispose();
                            if (rgb_channel[i] != null)
                                rgb_channel[i].Dispose();
                        }
                        ir_channel = null;
                        rgb_channel = null;
                    }
                }
                // The estimated offset replaces the baseline only if it scores strictly higher.
                matchfind = FindMatch(x, y);
                if (matchfind > cal.CalibMatch)
                {
                    cal.CalibMatch = matchfind;
                    cal.X = x;
                    cal.Y = y;
                }
                // Reversed search
                bool cont = true;
                // Hill climbing runs at most 6 rounds. Each round tries the four one-pixel
                // neighbours of the round's starting point and stops early when none scores
                // higher. The result can therefore move at most 6 pixels (horizontal plus
                // vertical) from the better of the baseline and the estimate.
                int n = 6;
                while (cont && n > 0)
                {
                    cont = false;
                    n--;

                    //More Less..
                    int ax = cal.X;
                    int bx = cal.Y;

                    // A neighbour is tried only while its absolute value stays below half the crop
                    // size measured above.
                    if (Math.Abs(ax + 1) < width / 2)
                    {
                        matchfind = FindMatch(ax + 1, bx);
                        if (matchfind > cal.CalibMatch)
                        {
                            cal.CalibMatch = matchfind;
                            cal.X = ax + 1;
                            cal.Y = bx;
                            cont = true;
                        }
                    }

                    if (Math.Abs(ax - 1) < width / 2)
                    {
                        matchfind = FindMatch(ax - 1, bx);
                        if (matchfind > cal.CalibMatch)
                        {
                            cal.CalibMatch = matchfind;
                            cal.X = ax - 1;
                            cal.Y = bx;
                            cont = true;
                        }
                    }

                    if (Math.Abs(bx + 1) < height / 2)
                    {
                        matchfind = FindMatch(ax, bx + 1);
                        if (matchfind > cal.CalibMatch)
                        {
                            cal.CalibMatch = matchfind;
                            cal.X = ax;
                            cal.Y = bx + 1;
                            cont = true;
                        }
                    }

                    if (Math.Abs(bx - 1) < height / 2)
                    {
                        matchfind = FindMatch(ax, bx - 1);
                        if (matchfind > cal.CalibMatch)
                        {
                            cal.CalibMatch = matchfind;
                            cal.X = ax;
                            cal.Y = bx - 1;
                            cont = true;
                        }
                    }
                }
                x = cal.X;
                y = cal.Y;
            }
            // Copies the best offset out again, so x and y end as the best-scoring offset and the
            // redraw shows it.
            x = cal.X;
            y = cal.Y;

            ShowCalibration();
            // Holds the UI thread half a second after the redraw before the wait dialog is closed.
            System.Threading.Thread.Sleep(500);

            Cursor.Current = Cursors.Default;
            if (!BSilent)
            {
                EndInvoke();
            }
        }

        /// <summary>
        /// Scores an offset without changing x or y. It crops at (startx, starty) with the same
        /// four-way rule as ShowCalibration, subtracts the selected planes and returns
        /// FindMatchQuality. It returns 0 when either image is null. It reuses the shared crop,
        /// channel and Comp_Image_grey fields, and the channel fields are null again on return.
        /// </summary>
        public double FindMatch(int startx, int starty)
        {
            double quality = 0;
            try
            {
                if (Nir_Image != null && Vis_Image != null)
                {
                    if (startx >= 0 && starty >= 0)
                    {
                        viscroped = Vis_Image.Copy(new Rectangle(Math.Abs(startx), Math.Abs(starty),
                                Vis_Image.Cols - Math.Abs(startx), Vis_Image.Rows - Math.Abs(starty)));
                        nircroped = Nir_Image.Copy(new Rectangle(0, 0, Nir_Image.Cols - Math.Abs(startx),
                                Nir_Image.Rows - Math.Abs(starty)));
                    }
                    else if (startx < 0 && starty < 0)
                    {
                        viscroped = Vis_Image.Copy(new Rectangle(0, 0, Vis_Image.Cols - Math.Abs(startx),
                                Vis_Image.Rows - Math.Abs(starty)));
                        nircroped = Nir_Image.Copy(new Rectangle(Math.Abs(startx), Math.Abs(starty),
                                Nir_Image.Cols - Math.Abs(startx), Nir_Image.Rows - Math.Abs(starty)));
                    }
                    else if (startx < 0)
                    {
                        viscroped = Vis_Image.Copy(new Rectangle(0, Math.Abs(starty), Vis_Image.Cols - Math.Abs(startx),
                                Vis_Image.Rows - Math.Abs(starty)));
                        nircroped = Nir_Image.Copy(new Rectangle(Math.Abs(startx), 0, Nir_Image.Cols - Math.Abs(startx),
                                Nir_Image.Rows - Math.Abs(starty)));
                    }
                    else if (starty < 0)
                    {
                        viscroped = Vis_Image.Copy(new Rectangle(Math.Abs(startx), 0, Vis_Image.Cols - Math.Abs(startx),
                                Vis_Image.Rows - Math.Abs(starty)));
                        nircroped = Nir_Image.Copy(new Rectangle(0, Math.Abs(starty), Nir_Image.Cols - Math.Abs(startx),
                                Nir_Image.Rows - Math.Abs(starty)));
                    }

                    ir_channel = nircroped.Split();
                    rgb_channel = viscroped.Split();

                    // The previous difference image is disposed before the new one is assigned to
                    // the same field.
                    if (Comp_Image_grey != null)
                        Comp_Image_grey.Dispose();

                    // Same subtraction order as check mode in ShowCalibration, so the view and the
                    // score measure the same difference.
                    if (checkBoxSwap.Checked)
                        Comp_Image_grey =
                            ir_channel[comboBoxCalibrate.SelectedIndex].Sub(
                                rgb_channel[comboBoxCalibrate.SelectedIndex]);
                    else
                    {
                        Comp_Image_grey =
                            rgb_channel[comboBoxCalibrate.SelectedIndex].Sub(
                                ir_channel[comboBoxCalibrate.SelectedIndex]);
                    }

                    // A higher percentage of near-black difference pixels counts as a better match
                    // in the auto routine.
                    quality = FindMatchQuality(Comp_Image_grey);
                }
            }
            finally
            {
                if (viscroped != null)
                    viscroped.Dispose();
                viscroped = null;
                if (nircroped != null)
                    nircroped.Dispose();
                nircroped = null;

                if (ir_channel != null && rgb_channel != null)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (ir_channel[i] != null)
                            ir_channel[i].Dispose();
                        if (rgb_channel[i] != null)
                            rgb_channel[i].Dispose();
                    }
                    ir_channel = null;
                    rgb_channel = null;
                }
            }
            return quality;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            m_checkme = true;
            ShowCalibration();
            m_checkme = false;
        }

        private void comboBoxCalibSetMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Stores the chosen mode and redraws, holding the UI thread for one second afterwards.
            m_CalibIndx = comboBoxCalibSetMode.SelectedIndex;
            ShowCalibration();
            System.Threading.Thread.Sleep(1000);

            Cursor.Current = Cursors.Default;
        }

        private void checkBox1_Click(object sender, EventArgs e)
        {
            // Toggles between the blend view and the difference view and updates the button
            // caption. checkBox1 is hidden in the designer.
            m_checkme = !m_checkme;
            if (m_checkme)
                checkBox1.Text = "Check mode ON";
            else
                checkBox1.Text = "Check mode OFF";

            ShowCalibration();
            System.Threading.Thread.Sleep(1000);
        }

        private void Form4_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (imageBoxCalibration.Image != null)
                imageBoxCalibration.Image.Dispose();
            if (Comp_Image_grey != null)
                Comp_Image_grey.Dispose();
            if (viscroped != null)
                viscroped.Dispose();
            if (nircroped != null)
                nircroped.Dispose();
            if (ir_channel != null && rgb_channel != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    ir_channel[i].Dispose();
                    rgb_channel[i].Dispose();
                }
                ir_channel = null;
                rgb_channel = null;
            }
        }

        public bool BSilent
        {
            // Set by the caller before the auto routine runs to suppress the wait dialog.
            get { return m_bSilent; }
            set { m_bSilent = value; }
        }


        // returns linear distance
        public static int DistanceTo(int nX1, int nY1, int nX2, int nY2)
        {
            // Returns the Euclidean distance rounded to the nearest int. For example, (0, 0) to
            // (3, 4) gives 5, and (0, 0) to (1, 1) gives sqrt 2, about 1.41, which rounds to 1.
            // The squares are computed in int, so each difference must stay at or below 46340 for
            // the squares to fit.
            int dx = nX1 - nX2;
            int dy = nY1 - nY2;

            return Convert.ToInt32(Math.Sqrt(dx * dx + dy * dy));
        }

        private void imageBoxCalibration_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void imageBoxCalibration_Paint(object sender, PaintEventArgs e)
        {
        }

        private void imageBoxCalibration_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void imageBoxCalibration_MouseWheel(object sender, MouseEventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs auto calibration before base.OnLoad, so the caller must set Nir_Image and
            // Vis_Image before the form is shown. Handlers of the Load event run after the offset
            // has been refined.
            buttonAutoCalib_Click(null, null);

            base.OnLoad(e);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.comboBoxCalibSetMode = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxCalibrate = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDownPixels = new System.Windows.Forms.NumericUpDown();
            this.checkBoxSwap = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxYc = new System.Windows.Forms.TextBox();
            this.textBoxXc = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonL = new System.Windows.Forms.Button();
            this.buttonR = new System.Windows.Forms.Button();
            this.buttonD = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonAutoCalib = new System.Windows.Forms.Button();
            this.imageBoxCalibration = new Emgu.CV.UI.ImageBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPixels)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageBoxCalibration)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox1.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox1.AutoSize = true;
            this.checkBox1.FlatAppearance.CheckedBackColor = System.Drawing.Color.Red;
            this.checkBox1.Location = new System.Drawing.Point(999, 523);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(103, 23);
            this.checkBox1.TabIndex = 41;
            this.checkBox1.Text = "Check mode OFF ";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            this.checkBox1.Click += new System.EventHandler(this.checkBox1_Click);
            // 
            // comboBoxCalibSetMode
            // 
            this.comboBoxCalibSetMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCalibSetMode.FormattingEnabled = true;
            this.comboBoxCalibSetMode.Items.AddRange(new object[] {
            "Both axis: X and Y",
            "One axe: X or Y"});
            this.comboBoxCalibSetMode.Location = new System.Drawing.Point(983, 462);
            this.comboBoxCalibSetMode.Name = "comboBoxCalibSetMode";
            this.comboBoxCalibSetMode.Size = new System.Drawing.Size(141, 21);
            this.comboBoxCalibSetMode.TabIndex = 40;
            this.comboBoxCalibSetMode.Visible = false;
            this.comboBoxCalibSetMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxCalibSetMode_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label6.Location = new System.Drawing.Point(1010, 446);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(86, 13);
            this.label6.TabIndex = 39;
            this.label6.Text = "Calibration Mode";
            this.label6.Visible = false;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label5.Location = new System.Drawing.Point(1076, 363);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(33, 13);
            this.label5.TabIndex = 37;
            this.label5.Text = "pixels";
            // 
            // comboBoxCalibrate
            // 
            this.comboBoxCalibrate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCalibrate.FormattingEnabled = true;
            this.comboBoxCalibrate.Items.AddRange(new object[] {
            "B",
            "G",
            "R",
            "RGB"});
            this.comboBoxCalibrate.Location = new System.Drawing.Point(983, 405);
            this.comboBoxCalibrate.Name = "comboBoxCalibrate";
            this.comboBoxCalibrate.Size = new System.Drawing.Size(141, 21);
            this.comboBoxCalibrate.TabIndex = 34;
            this.comboBoxCalibrate.Visible = false;
            this.comboBoxCalibrate.SelectedIndexChanged += new System.EventHandler(this.comboBoxCalibrate_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label3.Location = new System.Drawing.Point(1000, 389);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 13);
            this.label3.TabIndex = 33;
            this.label3.Text = "Calibrate by channel:";
            this.label3.Visible = false;
            // 
            // numericUpDownPixels
            // 
            this.numericUpDownPixels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownPixels.Location = new System.Drawing.Point(1035, 360);
            this.numericUpDownPixels.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
            this.numericUpDownPixels.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPixels.Name = "numericUpDownPixels";
            this.numericUpDownPixels.Size = new System.Drawing.Size(36, 20);
            this.numericUpDownPixels.TabIndex = 36;
            this.numericUpDownPixels.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownPixels.ValueChanged += new System.EventHandler(this.numericUpDownPixels_ValueChanged);
            // 
            // checkBoxSwap
            // 
            this.checkBoxSwap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSwap.AutoSize = true;
            this.checkBoxSwap.Enabled = false;
            this.checkBoxSwap.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.checkBoxSwap.Location = new System.Drawing.Point(978, 118);
            this.checkBoxSwap.Name = "checkBoxSwap";
            this.checkBoxSwap.Size = new System.Drawing.Size(84, 17);
            this.checkBoxSwap.TabIndex = 38;
            this.checkBoxSwap.Text = "Swap Matrix";
            this.checkBoxSwap.UseVisualStyleBackColor = true;
            this.checkBoxSwap.Visible = false;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label4.Location = new System.Drawing.Point(986, 363);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 13);
            this.label4.TabIndex = 35;
            this.label4.Text = "1 Click = ";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label2.Location = new System.Drawing.Point(1088, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(14, 13);
            this.label2.TabIndex = 30;
            this.label2.Text = "Y";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label1.Location = new System.Drawing.Point(1006, 77);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "X";
            // 
            // textBoxYc
            // 
            this.textBoxYc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxYc.Location = new System.Drawing.Point(1067, 93);
            this.textBoxYc.Name = "textBoxYc";
            this.textBoxYc.ReadOnly = true;
            this.textBoxYc.Size = new System.Drawing.Size(57, 20);
            this.textBoxYc.TabIndex = 28;
            this.textBoxYc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBoxXc
            // 
            this.textBoxXc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxXc.Location = new System.Drawing.Point(985, 93);
            this.textBoxXc.Name = "textBoxXc";
            this.textBoxXc.ReadOnly = true;
            this.textBoxXc.Size = new System.Drawing.Size(57, 20);
            this.textBoxXc.TabIndex = 27;
            this.textBoxXc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.buttonUp);
            this.groupBox1.Controls.Add(this.buttonL);
            this.groupBox1.Controls.Add(this.buttonR);
            this.groupBox1.Controls.Add(this.buttonD);
            this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.groupBox1.Location = new System.Drawing.Point(974, 134);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(161, 220);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Manual";
            // 
            // buttonUp
            // 
            this.buttonUp.Image = global::DalvoVel.Properties.Resources.imgUp;
            this.buttonUp.Location = new System.Drawing.Point(51, 11);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(64, 64);
            this.buttonUp.TabIndex = 6;
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonL
            // 
            this.buttonL.Image = global::DalvoVel.Properties.Resources.imgLeft;
            this.buttonL.Location = new System.Drawing.Point(4, 81);
            this.buttonL.Name = "buttonL";
            this.buttonL.Size = new System.Drawing.Size(64, 64);
            this.buttonL.TabIndex = 7;
            this.buttonL.UseVisualStyleBackColor = true;
            this.buttonL.Click += new System.EventHandler(this.buttonL_Click);
            // 
            // buttonR
            // 
            this.buttonR.Image = global::DalvoVel.Properties.Resources.imgRight;
            this.buttonR.Location = new System.Drawing.Point(95, 81);
            this.buttonR.Name = "buttonR";
            this.buttonR.Size = new System.Drawing.Size(64, 64);
            this.buttonR.TabIndex = 4;
            this.buttonR.UseVisualStyleBackColor = true;
            this.buttonR.Click += new System.EventHandler(this.buttonR_Click);
            // 
            // buttonD
            // 
            this.buttonD.Image = global::DalvoVel.Properties.Resources.imgDown;
            this.buttonD.Location = new System.Drawing.Point(51, 151);
            this.buttonD.Name = "buttonD";
            this.buttonD.Size = new System.Drawing.Size(64, 64);
            this.buttonD.TabIndex = 5;
            this.buttonD.UseVisualStyleBackColor = true;
            this.buttonD.Click += new System.EventHandler(this.buttonD_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOk.Image = global::DalvoVel.Properties.Resources.imgOk;
            this.buttonOk.Location = new System.Drawing.Point(990, 589);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(64, 64);
            this.buttonOk.TabIndex = 31;
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Image = global::DalvoVel.Properties.Resources.imgAnnulla;
            this.buttonCancel.Location = new System.Drawing.Point(1067, 589);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(64, 64);
            this.buttonCancel.TabIndex = 32;
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonAutoCalib
            // 
            this.buttonAutoCalib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAutoCalib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAutoCalib.Image = global::DalvoVel.Properties.Resources.imgAuto;
            this.buttonAutoCalib.Location = new System.Drawing.Point(1025, 10);
            this.buttonAutoCalib.Name = "buttonAutoCalib";
            this.buttonAutoCalib.Size = new System.Drawing.Size(64, 64);
            this.buttonAutoCalib.TabIndex = 25;
            this.buttonAutoCalib.UseVisualStyleBackColor = true;
            this.buttonAutoCalib.Click += new System.EventHandler(this.buttonAutoCalib_Click);
            // 
            // imageBoxCalibration
            // 
            this.imageBoxCalibration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageBoxCalibration.BackColor = System.Drawing.SystemColors.Window;
            this.imageBoxCalibration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.imageBoxCalibration.FunctionalMode = Emgu.CV.UI.ImageBox.FunctionalModeOption.PanAndZoom;
            this.imageBoxCalibration.Location = new System.Drawing.Point(12, 12);
            this.imageBoxCalibration.Name = "imageBoxCalibration";
            this.imageBoxCalibration.Size = new System.Drawing.Size(960, 640);
            this.imageBoxCalibration.TabIndex = 3;
            this.imageBoxCalibration.TabStop = false;
            this.imageBoxCalibration.Paint += new System.Windows.Forms.PaintEventHandler(this.imageBoxCalibration_Paint);
            this.imageBoxCalibration.MouseClick += new System.Windows.Forms.MouseEventHandler(this.imageBoxCalibration_MouseClick);
            this.imageBoxCalibration.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imageBoxCalibration_MouseMove);
            // 
            // AwAlignment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.ClientSize = new System.Drawing.Size(1136, 665);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.comboBoxCalibSetMode);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxCalibrate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.numericUpDownPixels);
            this.Controls.Add(this.checkBoxSwap);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxYc);
            this.Controls.Add(this.textBoxXc);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonAutoCalib);
            this.Controls.Add(this.imageBoxCalibration);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AwAlignment";
            this.Text = "Image Alignment";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPixels)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageBoxCalibration)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Created in InitializeComponent and released in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ImageBox imageBoxCalibration;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox comboBoxCalibSetMode;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxCalibrate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonL;
        private System.Windows.Forms.Button buttonR;
        private System.Windows.Forms.NumericUpDown numericUpDownPixels;
        private System.Windows.Forms.Button buttonD;
        private System.Windows.Forms.CheckBox checkBoxSwap;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxYc;
        private System.Windows.Forms.TextBox textBoxXc;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonAutoCalib;
        #endregion
    }
}
