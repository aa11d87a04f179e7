using IxriVo.Core.License;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ImageVectorizerTool
{
    /// <summary>
    /// Windows Form for converting images to vector format using potrace and mkbitmap.
    /// </summary>
    /// <remarks>MainForm provides a user interface for loading images, previewing
    /// vectorization results, and exporting outputs in vector formats suitable for AutoCAD.
    /// The form integrates external command-line tools (mkbitmap, ImageMagick, and potrace) to perform
    /// image processing and vectorization tasks. It supports adjustable parameters for vectorization,
    /// image preview, and exporting results as DXF files.</remarks>
    public class MainForm : Form
    {
        public int Radius { get; set; } = 20;
        public Color BorderColor { get; set; } =  Color.FromArgb(255, 170, 198, 211);
        public int BorderThickness { get; set; } = 2;

        string m_csInputImage;
        string m_csOutputDxf;

        string previewImagePath = string.Empty;
        string borderImagePath = string.Empty;
        string outputVisibleFilePath = string.Empty;

      /// <summary>
      /// Install folder of the converters (potrace\mkbitmap.exe, potrace\potrace.exe, ImageMagick\magick.exe);
      /// read when a form is created.
      /// </summary>
      public static string ConverterFolder = "C:\\Melbelix Group\\Converter";

      private string mkbitmapPath = Path.Combine(ConverterFolder, "potrace", "mkbitmap.exe");
      private string imagemagikPath = Path.Combine(ConverterFolder, "ImageMagick", "magick.exe");
      private string potracePath = Path.Combine(ConverterFolder, "potrace", "potrace.exe");

      float zoomFactor = 1.0f;
        private Point mouseDownLocation;

        #region public method
        /// <summary>
        /// Initializes a new instance of the class for vectorizing an input image to a DXF file.
        /// </summary>
        /// <param name="csInputImage">The file path of the input image to be vectorized. Must be a valid path to an image file.</param>
        /// <param name="csOutputDxf">The file path where the resulting DXF output will be saved. Must be a valid file path with write permissions.</param>
        public MainForm(string csInputImage, string csOutputDxf)
        {
            m_csInputImage = csInputImage;
            m_csOutputDxf = csOutputDxf;

            InitializeComponent();
            // Double buffering reduces flicker while the preview is zoomed or dragged and during
            // the custom group box painting.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            InitUI();
            LoadImage();
        }

        #endregion

        #region Publci method 

        public async Task<bool> ShowDialogAsync()
        {
            // A null result is treated the same as a failed check, so the caller gets false unless
            // verification positively succeeds.
            bool? blResution = await PVLicenseMngr.PVVerifyLicenseAsync();
            if (!blResution.HasValue || !blResution.Value)
            {
                return false;
            }
            return ShowDialog() == DialogResult.OK;
        }

      #endregion

      #region initialize

      private void InitUI()
        {
            this.Text = "ProVec 1.0";
            this.Width = 1000;  // Width totale finestra
            this.Height = 700;  // Height totale finestra

            picPreview.MouseWheel += PicPreview_MouseWheel;
            // Focus is taken on mouse enter because the PictureBox only receives MouseWheel events
            // while it has focus.
            picPreview.MouseEnter += (s, e) => picPreview.Focus();

            grpMkbitmap.BackColor = Color.Transparent;
            grpMkbitmap.Padding = new Padding(8, 4, 4, 4); // left extra

            grpPotrace.BackColor = Color.Transparent;
            grpPotrace.Padding = new Padding(8, 4, 4, 4); // left extra

        }

      private void BtnClose_Click(object sender, EventArgs e)
      {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
      }
        private void PicPreview_MouseWheel(object sender, MouseEventArgs e)
        {
            if (picPreview.Image == null) return;

            // Each wheel notch steps the zoom by 0.1, clamped to 0.1..5; the box is resized from a
            // 600 px base, so a factor of 1.5 gives 900 x 900.
            zoomFactor += (e.Delta > 0 ? 0.1f : -0.1f);

            zoomFactor = Math.Max(0.1f, Math.Min(5f, zoomFactor));

            int newW = (int)(600 * zoomFactor);
            int newH = (int)(600 * zoomFactor);

            picPreview.Width = newW;
            picPreview.Height = newH;
        }

        private void PicPreview_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseDownLocation = e.Location;
            }
        }

        private void PicPreview_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Moves the box by the cursor offset from where the left button went down; e.X and
                // e.Y are relative to the moving box, so the offset is measured against its
                // current position.
                picPreview.Left += e.X - mouseDownLocation.X;
                picPreview.Top += e.Y - mouseDownLocation.Y;
            }
        }

        /// <summary>
        /// Handles the Click event of the DXF generation button by vectorizing the input image using potrace and saving the result as a DXF file.
        /// </summary>
        /// <remarks>This method performs vectorization of the currently loaded image using the potrace
        /// utility, with the specified "turdsized" setting, and generates a DXF file at the configured output path.
        /// Temporary image files created during preview and processing are deleted after the operation completes.
        /// The method uses the invariant culture when formatting numeric parameters for external processes. If required
        /// files or settings are missing, an error message is displayed and the operation is aborted. The mouse cursor
        /// changes to an hourglass during processing.</remarks>
        /// <param name="sender">The source of the event, typically the button that was clicked.</param>
        /// <param name="e">The event data associated with the Click event.</param>
        private async void BtnDxf_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // potrace traces the mkbitmap output, not the raw image, so a preview must have
                // been generated first; an empty previewImagePath means the user never ran step 1.
                if (string.IsNullOrEmpty(previewImagePath) || !File.Exists(potracePath))
                {
                    MessageBox.Show("Image not edited or converter missing.");
                    return;
                }

                // The turdsize control is looked up by name; if it is renamed, the lookup yields
                // null and the value falls back to 5, the same as the designer default.
                var nudTurdsized = Controls.Find("numericUpDown1", true).
                    FirstOrDefault() as NumericUpDown;

                decimal dTurdsized = nudTurdsized?.Value ?? 5;

                // Invariant culture keeps the decimal point as "." for potrace; on a comma-decimal
                // locale 0.5 would otherwise become "0,5".
                string args = $"-t {dTurdsized.ToString(CultureInfo.InvariantCulture)} ";
                args += $"\"{previewImagePath}\" -b dxf -o \"{m_csOutputDxf}\"";

                // RunProcess waits for potrace to exit, so the DXF is written before the temporary
                // files below are removed. Any earlier DXF is removed first, so a trace that writes
                // no output keeps the dialog open instead of closing it with OK.
                if (File.Exists(m_csOutputDxf))
                {
                    File.Delete(m_csOutputDxf);
                }
                RunProcess(potracePath, args);
                if (!File.Exists(m_csOutputDxf))
                {
                    MessageBox.Show("Draw not generated.");
                    return;
                }

                // All three temporary files sit next to the input image: the bordered copy, the
                // mkbitmap BMP and its JPG preview.
                if (File.Exists(borderImagePath))
                {
                    File.Delete(borderImagePath);
                }
                if (File.Exists(previewImagePath))
                {
                    File.Delete(previewImagePath);
                }
                if (File.Exists(outputVisibleFilePath))
                {
                    File.Delete(outputVisibleFilePath);
                }

                // Only reached when no exception occurred; callers read DialogResult.OK as the
                // signal that m_csOutputDxf was produced.
                this.DialogResult = DialogResult.OK;
                this.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Draw not generated.");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
      #endregion

      #region Mkbitmap command

      private void LoadImage()
        {
            if (Controls.Find("picPreview", true).FirstOrDefault() is PictureBox picPreview)
            {
                picPreview.Image?.Dispose();

                string nameWithoutExtension = Path.GetFileNameWithoutExtension(m_csInputImage);
                string folder = Path.GetDirectoryName(m_csInputImage);
                borderImagePath = Path.Combine(folder, nameWithoutExtension + "_border.bmp");

                // The bordered copy replaces m_csInputImage, so every later preview runs mkbitmap
                // on the framed image, and its "_border" name seeds the "_preview" file name in
                // BtnPreview_Click.
                AddBorder(m_csInputImage, borderImagePath);
                m_csInputImage = borderImagePath;

                // The stream is closed when the block ends; copying into a new Bitmap keeps the
                // shown image from depending on the stream, so the file on disk can be deleted
                // later in BtnDxf_Click.
                using (var fs = new FileStream(m_csInputImage, FileMode.Open, FileAccess.Read))
                {
                    picPreview.Image = new Bitmap(Image.FromStream(fs));
                    zoomFactor = 1.0f;
                    picPreview.Width = 600;
                    picPreview.Height = 600;
                    picPreview.Left = 20;
                    picPreview.Top = 60;
                }
            }
        }

        /// <summary>
        /// Handles the click event for the Preview button, generating a preview image using the mkbitmap tool and
        /// updating the preview display.
        /// </summary>
        /// <remarks>This method processes the loaded image with user-specified parameters from the UI.
        /// It runs the mkbitmap process to create a BMP preview, converts it to JPG, and updates the preview control.
        /// The method changes the cursor to a wait cursor during processing and handles errors gracefully.</remarks>
        /// <param name="sender">The source of the event, typically the Preview button control.</param>
        /// <param name="e">Event data associated with the click event.</param>
        private void BtnPreview_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (string.IsNullOrEmpty(m_csInputImage) || !File.Exists(mkbitmapPath))
                {
                    MessageBox.Show("Image not loaded or converter missing.");
                    return;
                }

                var nudThr = Controls.Find("numThreshold", true).
                    FirstOrDefault() as NumericUpDown;

                var nudFilter = Controls.Find("numFilter", true).
                    FirstOrDefault() as NumericUpDown;

                var nudScale = Controls.Find("numScale", true).
                    FirstOrDefault() as NumericUpDown;

                var chkInvert = Controls.Find("chkInvert", true).
                    FirstOrDefault() as CheckBox;

                // Fallbacks match the designer defaults (0.48, 2, 2) and only apply if a control
                // cannot be found by name.
                decimal dThr = nudThr?.Value ?? (decimal)0.48;
                decimal dFilter = nudFilter?.Value ?? (decimal)2;
                decimal dScale = nudScale?.Value ?? (decimal)2;


                string folder = Path.GetDirectoryName(m_csInputImage);
                string nameWithoutExtension = Path.GetFileNameWithoutExtension(m_csInputImage);

                previewImagePath = Path.Combine(folder, $"{nameWithoutExtension}_preview.bmp");

                // -3 and the threshold are passed after the filter and scale; with the designer
                // limits filter and scale stay in 0..4 and threshold in 0..1.
                string args = $" -f {dFilter.ToString(CultureInfo.InvariantCulture)} " +
                    $"-s {dScale.ToString(CultureInfo.InvariantCulture)} " +
                    $"-3 -t {dThr.ToString(CultureInfo.InvariantCulture)} ";
                if (chkInvert?.Checked == true)
                {
                    args += $"-i ";
                }
                // Paths are wrapped in quotes because the input folder may contain spaces; a path
                // containing a quote character would break the argument string.
                args += $" \"{m_csInputImage}\" -o \"{previewImagePath}\"";

                  RunProcess(mkbitmapPath, args);

                // mkbitmap failure is detected only by the missing output file, in which case the
                // old preview stays on screen.
                if (File.Exists(previewImagePath))
                {
                    // The BMP is kept for potrace; a separate JPG is produced only for display,
                    // and ImageMagick picks the format from the ".jpg" extension.
                    outputVisibleFilePath = Path.ChangeExtension(previewImagePath, "jpg");
                    ConvertBmpToPng(previewImagePath, outputVisibleFilePath);

                    if (Controls.Find("picPreview", true).FirstOrDefault() is PictureBox picPreview)
                    {
                        // The previous image is disposed before replacement so its GDI handle is
                        // released; the same file paths are overwritten on every preview.
                        picPreview.Image?.Dispose();

                        using (var fs = new FileStream(outputVisibleFilePath, FileMode.Open, FileAccess.Read))
                        {
                            picPreview.Image = new Bitmap(Image.FromStream(fs));
                            zoomFactor = 1.0f;
                            picPreview.Width = 600;
                            picPreview.Height = 600;
                            picPreview.Left = 20;
                            picPreview.Top = 60;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Image not converted.");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
      #endregion

        #region Run Process 

        /// <summary>
        /// Executes an external process with the specified executable path and command-line arguments.
        /// </summary>
        /// <remarks>The process output and error streams are redirected but not read. The
        /// method waits for the process to complete before returning. This method is suitable for running short-lived
        /// command-line tools that do not require asynchronous execution.</remarks>
        /// <param name="exePath">The full path to the executable file to run. Cannot be null or empty.</param>
        /// <param name="arguments">The command-line arguments to pass to the executable. Cannot be null; use an empty string if no arguments are
        /// required.</param>
        void RunProcess(string exePath, string arguments)
        {
            var psi = new ProcessStartInfo
            {
                FileName = exePath,
                Arguments = arguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            // Output and error are redirected but never read; a tool that writes more than the
            // pipe buffer could block before WaitForExit returns.
            using (var proc = Process.Start(psi))
            {
                proc.WaitForExit();
            }
        }

        /// <summary>
        /// Executes an external process with the specified executable path and command-line arguments asynchronously.
        /// </summary>
        /// <remarks>The output and error streams of the process are read asynchronously. If an error
        /// output is detected, a message box is displayed to notify the user. The method does not return any output from
        /// the process; it is intended for fire-and-forget scenarios where result handling is not required.</remarks>
        /// <param name="exePath">The file path of the executable to run. Must be a valid path to an existing executable file.</param>
        /// <param name="arguments">The command-line arguments to pass to the executable. Can be null or an empty string if no arguments are
        /// required.</param>
        private async void RunProcessEx(string exePath, string arguments)
        {
            var psi = new ProcessStartInfo
            {
                FileName = exePath,
                Arguments = arguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (var proc = Process.Start(psi))
            {
                // Both streams are read before waiting on the process; any text on standard error,
                // including warnings, is shown as an error.
                string output = await proc.StandardOutput.ReadToEndAsync();
                string error = await proc.StandardError.ReadToEndAsync();

                if (!string.IsNullOrEmpty(error))
                {
                    MessageBox.Show("Errore nel processo Potrace: " + error);
                }

                // WaitForExit runs on a pool thread so the UI thread is not blocked while the
                // process finishes.
                await Task.Run(() => proc.WaitForExit());
            }
        }


        /// <summary>
        /// Converts a BMP image file to the format specified by the output file extension using ImageMagick.
        /// </summary>
        /// <remarks>The method requires the ImageMagick executable to be available at the specified
        /// path. The output format is determined by the file extension of the output file path. If the output file
        /// already exists, it may be overwritten depending on the ImageMagick configuration.</remarks>
        /// <param name="inputFilePath">The full path to the source BMP file to convert. Must refer to an existing, readable BMP file.</param>
        /// <param name="outputFilePath">The full path to the destination file. The output file extension determines the output image format (for
        /// example, PNG, JPG).</param>
        public void ConvertBmpToPng(string inputFilePath, string outputFilePath)
        {
            var psi = new ProcessStartInfo
            {
                FileName = imagemagikPath,
                Arguments = $"\"{inputFilePath}\" \"{outputFilePath}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (Process process = Process.Start(psi))
            {
                process.WaitForExit();
            }
        }


        /// <summary>
        /// Adds a black border around the specified image using an external image processing tool and saves the result
        /// to the specified output file.
        /// </summary>
        /// <remarks>The method invokes an external process, which must be available at the path defined
        /// in the class. If the input image does not exist or the processing fails, the output file may not be created.
        /// Any errors encountered during processing are suppressed.</remarks>
        /// <param name="inputFilePath">The file path of the source image to which the border will be added. Must refer to an existing image file.</param>
        /// <param name="outputFilePath">The file path where the resulting image, with a black border, will be saved. If a file exists at this path,
        /// it will be overwritten.</param>
        public void AddBorder(string inputFilePath, string outputFilePath)
        {
            var psi = new ProcessStartInfo
            {
                FileName = imagemagikPath,
                Arguments = $" \"{inputFilePath}\" -stroke black -strokewidth 1 -fill none -draw \"rectangle 0,0 %[fx:w-1],%[fx:h-1]\" \"{outputFilePath}\" ",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (Process process = Process.Start(psi))
            {
                process.WaitForExit();
            }
        }


      #endregion

      #region component

      private void grpMkbitmap_Paint(object sender, PaintEventArgs e)
        {
            OnPaintGroupBox(sender, e);
        }

        private void grpPotrace_Paint(object sender, PaintEventArgs e)
        {
            OnPaintGroupBox(sender, e);
        }

        protected void OnPaintGroupBox(object sender, PaintEventArgs e)
        {
            var grp = sender as GroupBox;
            if (grp == null) return;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The whole box is cleared with the parent's colour first so the default GroupBox
            // frame is hidden and only the rounded border below shows.
            e.Graphics.Clear(grp.Parent.BackColor);

            var title = grp.Text;
            var font = grp.Font;
            var size = e.Graphics.MeasureString(title, font);

            int gap = 6;  // 6px extra width
            int textHeight = (int)size.Height;
            // The border starts half a text line down so the title sits across the top edge, as on
            // a standard GroupBox.
            int textHalf = textHeight / 2;

            var borderRect = new Rectangle(
                1,                       // x
                textHalf,                   // y pushed down
                grp.Width - 2,              // width
                grp.Height - textHalf - 1    // height reduced
            );

            using (var path = new GraphicsPath())
            {
                // Each corner arc uses an r x r square, so with Radius 20 the corner curve spans
                // 20 px; a radius larger than the box would make the arcs overlap.
                int r = this.Radius;
                path.AddArc(borderRect.X, borderRect.Y, r, r, 180, 90);
                path.AddArc(borderRect.Right - r, borderRect.Y, r, r, 270, 90);
                path.AddArc(borderRect.Right - r, borderRect.Bottom - r, r, r, 0, 90);
                path.AddArc(borderRect.X, borderRect.Bottom - r, r, r, 90, 90);
                path.CloseFigure();

                using (var pen = new Pen(this.BorderColor, this.BorderThickness))
                {
                    e.Graphics.DrawPath(pen, path);
                }
            }

            // text cleaned
            var textRect = new Rectangle(
                grp.Padding.Left,
                0,
                (int)size.Width + gap,
                textHeight
            );

            // Painting the title background after the border is what erases the border segment
            // behind the text; drawing in the other order would leave the line through the title.
            using (var bg = new SolidBrush(grp.Parent.BackColor))
                e.Graphics.FillRectangle(bg, textRect);
            using (var brush = new SolidBrush(grp.ForeColor))
                e.Graphics.DrawString(title, font, brush, textRect.Location);
        }

        protected void OnPaintButton(object sender, PaintEventArgs e)
        {
        }
        private void btnPreview_Paint(object sender, PaintEventArgs e)
        {
            OnPaintButton(sender, e);
        }

        private void btnDxf_Paint(object sender, PaintEventArgs e)
        {
            OnPaintButton(sender, e);
        }

        private void btnClose_Paint(object sender, PaintEventArgs e)
        {
            OnPaintButton(sender, e);
        }


        #endregion

        #region Designer
        private Panel imagePanel;
        private PictureBox picPreview;
        private GroupBox grpMkbitmap;
        private Label lblThreshold;
        private NumericUpDown numThreshold;
        private NumericUpDown numFilter;
        private Label lblFilter;
        private NumericUpDown numScale;
        private Label label1;
        private CheckBox chkInvert;
        private Button btnPreview;
        private GroupBox grpPotrace;
        private NumericUpDown numericUpDown1;
        private Label lblTurdsized;
        private Button btnDxf;
      private Button btnClose;
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// This method initializes all the controls in the form.
        /// </summary>
        private void InitializeComponent()
        {
            imagePanel = new Panel();
            picPreview = new PictureBox();
            grpMkbitmap = new GroupBox();
            btnPreview = new Button();
            chkInvert = new CheckBox();
            numScale = new NumericUpDown();
            label1 = new Label();
            numFilter = new NumericUpDown();
            lblFilter = new Label();
            numThreshold = new NumericUpDown();
            lblThreshold = new Label();
            grpPotrace = new GroupBox();
            btnDxf = new Button();
            numericUpDown1 = new NumericUpDown();
            lblTurdsized = new Label();
         btnClose = new Button();
         imagePanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)picPreview).BeginInit();
            grpMkbitmap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numScale).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numFilter).BeginInit();
         ((System.ComponentModel.ISupportInitialize)numThreshold).BeginInit();
         grpPotrace.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
         SuspendLayout();
         // 
         // imagePanel
         // 
         imagePanel.AutoScroll = true;
         imagePanel.BorderStyle = BorderStyle.FixedSingle;
         imagePanel.Controls.Add(picPreview);
         imagePanel.Location = new Point(211, 13);
         imagePanel.Margin = new Padding(4);
         imagePanel.Name = "imagePanel";
         imagePanel.Size = new Size(738, 644);
         imagePanel.TabIndex = 0;
         // 
         // picPreview
         // 
         picPreview.BackColor = Color.FromArgb(39, 39, 39);
         picPreview.BorderStyle = BorderStyle.FixedSingle;
         picPreview.Dock = DockStyle.None;
         picPreview.Location = new Point(0, 0);
         picPreview.Margin = new Padding(4);
         picPreview.Name = "picPreview";
         picPreview.Size = new Size(736, 642);
         picPreview.SizeMode = PictureBoxSizeMode.Zoom;
         picPreview.TabIndex = 0;
         picPreview.TabStop = false;
         picPreview.MouseDown += PicPreview_MouseDown;
         picPreview.MouseMove += PicPreview_MouseMove;
         // 
         // grpMkbitmap
         // 
         grpMkbitmap.Controls.Add(btnPreview);
         grpMkbitmap.Controls.Add(chkInvert);
         grpMkbitmap.Controls.Add(numScale);
         grpMkbitmap.Controls.Add(label1);
         grpMkbitmap.Controls.Add(numFilter);
         grpMkbitmap.Controls.Add(lblFilter);
         grpMkbitmap.Controls.Add(numThreshold);
         grpMkbitmap.Controls.Add(lblThreshold);
         grpMkbitmap.FlatStyle = FlatStyle.Flat;
         grpMkbitmap.ForeColor = Color.Silver;
         grpMkbitmap.Location = new Point(15, 17);
         grpMkbitmap.Margin = new Padding(4);
         grpMkbitmap.Name = "grpMkbitmap";
         grpMkbitmap.Padding = new Padding(4);
         grpMkbitmap.Size = new Size(188, 266);
         grpMkbitmap.TabIndex = 1;
         grpMkbitmap.TabStop = false;
         grpMkbitmap.Text = "Vector settings";
         grpMkbitmap.Paint += grpMkbitmap_Paint;
         // 
         // btnPreview
         // 
         btnPreview.BackColor = Color.FromArgb(64, 64, 64); 
         btnPreview.FlatAppearance.BorderSize = 0;
         btnPreview.FlatAppearance.MouseOverBackColor = 
         Color.FromArgb(69, 69, 69);
         btnPreview.FlatStyle = FlatStyle.Flat;
         btnPreview.ForeColor = Color.White;
         btnPreview.Location = new Point(14, 206);
         btnPreview.Margin = new Padding(4);
         btnPreview.Name = "btnPreview";
         btnPreview.Size = new Size(151, 32);
         btnPreview.TabIndex = 7;
         btnPreview.Text = "1. Generate Vector";
         btnPreview.UseVisualStyleBackColor = false;
         btnPreview.Click += BtnPreview_Click;
         btnPreview.Paint += btnPreview_Paint;
         // 
         // chkInvert
         // 
         chkInvert.AutoSize = true;
         chkInvert.Location = new Point(48, 161);
         chkInvert.Margin = new Padding(4);
         chkInvert.Name = "chkInvert";
         chkInvert.RightToLeft = RightToLeft.Yes;
         chkInvert.Size = new Size(69, 25);
         chkInvert.TabIndex = 6;
         chkInvert.Text = "Invert";
         chkInvert.TextAlign = ContentAlignment.MiddleCenter;
         chkInvert.UseVisualStyleBackColor = true;
         // 
         // numScale
         // 
         numScale.Location = new Point(104, 122);
         numScale.Margin = new Padding(4);
         numScale.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
         numScale.Name = "numScale";
         numScale.Size = new Size(61, 29);
         numScale.TabIndex = 5;
         numScale.Value = new decimal(new int[] { 2, 0, 0, 0 });
         // 
         // label1
         // 
         label1.AutoSize = true;
         label1.Location = new Point(47, 124);
         label1.Margin = new Padding(4, 0, 4, 0);
         label1.Name = "label1";
         label1.Size = new Size(49, 21);
         label1.TabIndex = 4;
         label1.Text = "Scale:";
         // 
         // numFilter
         // 
         numFilter.Location = new Point(104, 85);
         numFilter.Margin = new Padding(4);
         numFilter.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
         numFilter.Name = "numFilter";
         numFilter.Size = new Size(61, 29);
         numFilter.TabIndex = 3;
         numFilter.Value = new decimal(new int[] { 2, 0, 0, 0 });
         // 
         // lblFilter
         // 
         lblFilter.AutoSize = true;
         lblFilter.Location = new Point(48, 87);
         lblFilter.Margin = new Padding(4, 0, 4, 0);
         lblFilter.Name = "lblFilter";
         lblFilter.Size = new Size(48, 21);
         lblFilter.TabIndex = 2;
         lblFilter.Text = "Filter:";
         // 
         // numThreshold
         // 
         numThreshold.DecimalPlaces = 2;
         numThreshold.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
         numThreshold.Location = new Point(104, 41);
         numThreshold.Margin = new Padding(4);
         numThreshold.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
         numThreshold.Name = "numThreshold";
         numThreshold.Size = new Size(61, 29);
         numThreshold.TabIndex = 1;
         numThreshold.Value = new decimal(new int[] { 48, 0, 0, 131072 });
         // 
         // lblThreshold
         // 
         lblThreshold.AutoSize = true;
         lblThreshold.Location = new Point(14, 43);
         lblThreshold.Margin = new Padding(4, 0, 4, 0);
         lblThreshold.Name = "lblThreshold";
         lblThreshold.Size = new Size(82, 21);
         lblThreshold.TabIndex = 0;
         lblThreshold.Text = "Threshold:";
         // 
         // grpPotrace
         // 
         grpPotrace.Controls.Add(btnDxf);
         grpPotrace.Controls.Add(numericUpDown1);
         grpPotrace.Controls.Add(lblTurdsized);
         grpPotrace.ForeColor = Color.Silver;
         grpPotrace.Location = new Point(15, 291);
         grpPotrace.Margin = new Padding(4);
         grpPotrace.Name = "grpPotrace";
         grpPotrace.Padding = new Padding(4);
         grpPotrace.Size = new Size(188, 167);
         grpPotrace.TabIndex = 2;
         grpPotrace.TabStop = false;
         grpPotrace.Text = "Draw Settings";
         grpPotrace.Paint += grpPotrace_Paint;
         // 
         // btnDxf
         // 
         btnDxf.BackColor = Color.FromArgb(64, 64, 64);
         btnDxf.FlatAppearance.BorderSize = 0;
         btnDxf.FlatAppearance.MouseOverBackColor = 
         Color.FromArgb(69, 69, 69);
         btnDxf.FlatStyle = FlatStyle.Flat;
         btnDxf.ForeColor = Color.White;
         btnDxf.Location = new Point(14, 102);
         btnDxf.Margin = new Padding(4);
         btnDxf.Name = "btnDxf";
         btnDxf.Size = new Size(151, 32);
         btnDxf.TabIndex = 8;
         btnDxf.Text = "2. Generate Draw";
         btnDxf.UseVisualStyleBackColor = false;
         btnDxf.Click += BtnDxf_Click;
         btnDxf.Paint += btnDxf_Paint;
         // 
         // numericUpDown1
         // 
         numericUpDown1.Increment = new decimal(new int[] { 1, 0, 0, 0 });
         numericUpDown1.Location = new Point(104, 49);
         numericUpDown1.Margin = new Padding(4);
         numericUpDown1.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
         numericUpDown1.Name = "numericUpDown1";
         numericUpDown1.Size = new Size(61, 29);
         numericUpDown1.TabIndex = 3;
         numericUpDown1.Value = new decimal(new int[] { 5, 0, 0, 0 });
         // 
         // lblTurdsized
         // 
         lblTurdsized.AutoSize = true;
         lblTurdsized.Location = new Point(16, 51);
         lblTurdsized.Margin = new Padding(4, 0, 4, 0);
         lblTurdsized.Name = "lblTurdsized";
         lblTurdsized.Size = new Size(80, 21);
         lblTurdsized.TabIndex = 2;
         lblTurdsized.Text = "Turdsized:";
         // 
         // btnClose
         //
         btnClose.BackColor = Color.FromArgb(64, 64, 64);
         btnClose.FlatAppearance.BorderSize = 0;
         btnClose.FlatStyle = FlatStyle.Flat;
         btnClose.ForeColor = Color.White;
         btnClose.Location = new Point(13, 624);
         btnClose.Margin = new Padding(4);
         btnClose.Name = "btnClose";
         btnClose.Size = new Size(190, 32);
         btnClose.TabIndex = 9;
         btnClose.Text = "Close";
         btnClose.UseVisualStyleBackColor = false;
         btnClose.Click += BtnClose_Click;
         btnClose.Paint += btnClose_Paint;
         // 
         // MainForm
         // 
         AutoScaleDimensions = new SizeF(9F, 21F);
         AutoScaleMode = AutoScaleMode.Font;
         BackColor = Color.FromArgb(32, 32, 32);
         ClientSize = new Size(962, 670);
         ControlBox = false;
         Controls.Add(btnClose);
         Controls.Add(grpPotrace);
         Controls.Add(grpMkbitmap);
         Controls.Add(imagePanel);
         Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         Margin = new Padding(4);
         MinimumSize = new Size(968, 676);
         Name = "MainForm";
         Text = "Form1";
         imagePanel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)picPreview).EndInit();
            grpMkbitmap.ResumeLayout(false);
            grpMkbitmap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numScale).EndInit();
            ((System.ComponentModel.ISupportInitialize)numFilter).EndInit();
         ((System.ComponentModel.ISupportInitialize)numThreshold).EndInit();
         grpPotrace.ResumeLayout(false);
            grpPotrace.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
         ResumeLayout(false);
      }

        #endregion

    }

}
