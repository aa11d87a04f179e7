using EvroTec.Support.Imaging;
using EvroTec.Support.Manager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Forms;
//using RentaRo.Api.Apis.RentaRo.ApiResults;
using AiApi.Api.Client;
using AiApi.Api.Ai.Result;

namespace EvroTec.UI.Dialogs
{
    /// <summary>
    /// Dialog that loads a picture and preset prompts, sends the picture with the prompt to an
    /// image-editing service and shows and saves the returned image.
    /// </summary>
    public class PBIACreatorDlg : Form
	{
		private IContainer components;
		private Button PBButProcess;
		private ComboBox cmbOptions;
		private RichTextBox cntrPrompt;
		private PictureBox pctImage;
		private Label LblStatus;

		/// <summary>
		/// Show or hide the wait cursor
		/// </summary>
		public static void ShowWaitCursor(bool show)
		{
			Application.UseWaitCursor = show;
			Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default;
			// DoEvents pumps pending messages so the cursor change is drawn before the long work
			// that follows.
			Application.DoEvents(); // allow the UI to update
		}

		private string TheImage = string.Empty;
		private string JsonPath = @"C:\\Melbelix Group\\EvroTec\\Creator\Creator.json";
		private string OutputPath = @"C:\Melbelix Group\EvroTec\Output";


		public PBIACreatorDlg(string theImage)
		{
			InitializeComponent();
			TheImage = theImage;
		}

		private void PBIACreatorDlg_Load(object sender, EventArgs e)
		{
			try
			{
				if (!Directory.Exists(OutputPath))
				{
					Directory.CreateDirectory(OutputPath);
				}
				if (File.Exists(TheImage))
				{
					pctImage.SetImageSafe(File.ReadAllBytes(TheImage));
				}

				// The handler is detached while DataSource is assigned, because binding fires
				// SelectedIndexChanged before DisplayMember is set; it is reattached after
				// loading.
				cmbOptions.SelectedIndexChanged -= cmbOptions_SelectedIndexChanged;

				// When the JSON file is missing, the combo stays empty and no prompt can be
				// chosen.
				if (File.Exists(JsonPath))
				{
					string text = File.ReadAllText(JsonPath);
					// An empty file is reported through LblStatus by the catch below instead of
					// reaching the deserializer.
					if (string.IsNullOrEmpty(text))
					{
						throw new Exception("Command files " + JsonPath + " empty");
					}
					List<ComboPromptOptions> options = JsonSerializer.Deserialize<List<ComboPromptOptions>>(text);
					cmbOptions.DataSource = options;
					cmbOptions.DisplayMember = "CurrentLabel";
				}
				cmbOptions.SelectedIndexChanged += cmbOptions_SelectedIndexChanged;
			}
			catch (Exception ex)
			{
				LblStatus.Text = ex.Message;
				LblStatus.Visible = true;
			}
		}
		/// <summary>
		/// async void: exceptions thrown after an await are caught only by this method's own try
		/// block, so everything stays inside it.
		/// </summary>
		private async void PBButProcess_Click(object sender, EventArgs e)
		{
			try
			{
				string UrlModel = string.Empty;
				ShowWaitCursor(true);
				LblStatus.Text = "Wait for Process";
				LblStatus.Visible = true;
				MessageBox.Show(cntrPrompt.Text);

				// The source image is resized to PNG first; png.Dimension is passed on to the edit
				// call and png.OutputPath feeds the Base64 conversion.
				ReSizeAndGetPNG png = new ReSizeAndGetPNG(TheImage);
				if (!string.IsNullOrEmpty(png.ErrorMessage))
				{
					LblStatus.Text = png.ErrorMessage;
					return;
				}
				LblStatus.Text = "Load Image";

				// Conversione in Base64
				ImageBase64Result base64 = ImageHelper.ConvertPngImageToBase64(png.OutputPath);
				Console.WriteLine("Base64:");
				Console.WriteLine(base64.Base64Data);

				// Decodifica e salvataggio della nuova immagine
				string outputFilePath = @"C:\\gitrep\Melbelix Group\ImageConverters\NewImageBack.png";
				ImageHelper.DecodeBase64ToImage(base64, outputFilePath);
				Console.WriteLine("Immagine clonata salvata in:");
				Console.WriteLine(outputFilePath);

				// With nothing selected, no request is sent and nothing is saved.
				if (cmbOptions.SelectedItem is ComboPromptOptions sel)
				{
					string product = sel.Tag;
					// The GUID makes every saved file name unique, so repeated runs with the same
					// option never overwrite each other.
					string fileName = sel.Tag + "_" + Guid.NewGuid().ToString() + ".jpg";
					ApiClient client = new ApiClient();
					string keyName = ConfigReader.GetValue("KeyName");

					// Only "Kitchen" and "Living room" set UrlModel; any other tag leaves it empty
					// before the download below.
					switch (product)
					{
						case "Kitchen":
							{
								var visitorResults = await client.Apis.RentaRo.ExecuteVisitorAsync();
								// The visitor keys from the first call are required by the lead
								// call, which returns the apiKey used for the edit.
								var results = await client.Apis.RentaRo.ExecuteLeadAsync("Creator Ai", "Creator Web Ai", "Jordan", ($"{keyName} - {visitorResults.ssidKey}"), visitorResults.ssidKey, visitorResults.siteKey);
								string apiKey = results.apiKey;

								AiEditImageResult AiResults = await client.Apis.Ai.ExecuteEditImgAsync("YOUR-AI-APP-ID", apiKey, outputFilePath, cntrPrompt.Text, png.Dimension);
								UrlModel = AiResults.ImageUrl;
								break;
							}
						case "Living room":
							{
								var visitorResults = await client.Apis.RentaRo.ExecuteVisitorAsync();
								var results = await client.Apis.RentaRo.ExecuteLeadAsync("Creator Ai", "Creator Web Ai", "Jordan",($"{keyName} - {visitorResults.ssidKey}"),visitorResults.ssidKey, visitorResults.siteKey);
								string apiKey = results.apiKey;

								AiEditImageResult AiResults = await client.Apis.Ai.ExecuteEditImgAsync("YOUR-AI-APP-ID", apiKey, outputFilePath, cntrPrompt.Text, png.Dimension);
								UrlModel = AiResults.ImageUrl;
								break;
							}
						case "Logo":
							{

								break;
							}
						case "Training":
							{

								break;
							}
						case "Loft":
							{

								break;
							}

					}
					// Runs for every option, including those that left UrlModel empty.
					UrlDownloadResult value = await ImageDownloader.DownloadAndConvertImageAsync(UrlModel);

					// Salviamo il file nella cartella di output
					string OutPath = Path.Combine(OutputPath, fileName);
					File.WriteAllBytes(OutPath, File.ReadAllBytes(value.SavedPath));

					pctImage.SetImageSafe(File.ReadAllBytes(value.SavedPath));
					MessageBox.Show("Salvato in: " + OutPath);
				}
			}
			catch (Exception ex)
			{
				LblStatus.Text = ex.Message;
			}
			finally
			{
				// The finally block always clears the status, so an error message written in the
				// catch is wiped straight away.
				LblStatus.Text = string.Empty;
				LblStatus.Visible = false;
				ShowWaitCursor(false);

			}

		}
		/// <summary>
		/// Copies the chosen option's prompt into the editable text box; index -1 (no selection) is
		/// ignored.
		/// </summary>
		private void cmbOptions_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectedIndex = cmbOptions.SelectedIndex;
			if (selectedIndex >= 0)
			{
				var selectedOption = (ComboPromptOptions)cmbOptions.Items[selectedIndex];
				cntrPrompt.Text = selectedOption.Prompt;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PBIACreatorDlg));
			PBButProcess = new Button();
			cmbOptions = new ComboBox();
			cntrPrompt = new RichTextBox();
			pctImage = new PictureBox();
			LblStatus = new Label();
			((ISupportInitialize)pctImage).BeginInit();
			SuspendLayout();
			// 
			// PBButProcess
			// 
			resources.ApplyResources(PBButProcess, "PBButProcess");
			PBButProcess.BackColor = Color.FromArgb(0, 192, 192);
			PBButProcess.ForeColor = Color.White;
			PBButProcess.Name = "PBButProcess";
			PBButProcess.UseVisualStyleBackColor = false;
			PBButProcess.Click += PBButProcess_Click;
			// 
			// cmbOptions
			// 
			resources.ApplyResources(cmbOptions, "cmbOptions");
			cmbOptions.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbOptions.FormattingEnabled = true;
			cmbOptions.Name = "cmbOptions";
			cmbOptions.SelectedIndexChanged += cmbOptions_SelectedIndexChanged;
			// 
			// cntrPrompt
			// 
			resources.ApplyResources(cntrPrompt, "cntrPrompt");
			cntrPrompt.Name = "cntrPrompt";
			// 
			// pctImage
			// 
			resources.ApplyResources(pctImage, "pctImage");
			pctImage.Name = "pctImage";
			pctImage.TabStop = false;
			// 
			// LblStatus
			// 
			resources.ApplyResources(LblStatus, "LblStatus");
			LblStatus.Name = "LblStatus";
			// 
			// PBIACreatorDlg
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(LblStatus);
			Controls.Add(pctImage);
			Controls.Add(cntrPrompt);
			Controls.Add(cmbOptions);
			Controls.Add(PBButProcess);
			Name = "PBIACreatorDlg";
			Load += PBIACreatorDlg_Load;
			((ISupportInitialize)pctImage).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}

	public static class PictureBoxExtensions
	{
		/// <summary>
		/// Loads an image from a byte[] and assigns it to PictureBox, disposing the old one.
		/// </summary>
		public static void SetImageSafe(this PictureBox pb, byte[] imageBytes)
		{
			// A null box or null byte array leaves the current image untouched.
			if (pb == null || imageBytes == null) return;

			// Dispose existing image
			if (pb.Image != null)
			{
				// The old image is disposed and cleared before the new decode, so if decoding
				// throws, the box is left without an image.
				pb.Image.Dispose();
				pb.Image = null;
			}

			using (var ms = new MemoryStream(imageBytes))
			using (var img = Image.FromStream(ms))
			{
				// Image.FromStream needs its stream open for the image's whole lifetime; copying
				// into a new Bitmap lets both be disposed here.
				pb.Image = new Bitmap(img); // put in new bitmap and avoid losing original stream
			}
		}
	}
	public class ComboPromptOptions
	{
		// Chiave ASCII stabile
		public string Tag { get; set; }

		// Etichette localizzate: "en", "it", "es", "fr"...
		public Dictionary<string, string> Labels { get; set; }

		// Lettura runtime
		public string CurrentLabel
		{
			// Uses the two-letter UI language, e.g. "it" for it-IT; when Labels is null or has no
			// such key, Tag is shown instead.
			get
			{
				var culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; // e.g. "it"
				return Labels != null && Labels.ContainsKey(culture) ? Labels[culture] : Tag;
			}
		}

		public string Prompt { get; set; }
	}
}
