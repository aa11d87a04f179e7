using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Plugins;
using CalneDor.Core;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures {
	///<summary>
	/// Clase base para todos los codificadores/decodificadores, suministrados como sistema de plugins.
	///</summary>
	public abstract class ImageCodec : IPlugin {
		static readonly Dictionary<string, ImageCodec> Codecs;

		///<summary>
		/// Identificador del formato de imagen desconocido, que pide descubrir el formato.
		///</summary>
		public const string UnknownFormatId = CommonImageFormats.Unknown;
		static readonly Dictionary<string, string> CodecReferences;

		///<summary>
		/// Identificador del codificador/decodificador.
		///</summary>
		public abstract string Id { get; }

		///<summary>
		/// Ámbitos de imagen soportados por el codificador/decodificador.
		///</summary>
		public abstract PictureDomains SupportedPictureDomains { get; }

		///<summary>
		/// Descripción detallada del codificador/decodificador.
		///</summary>
		public abstract string Description { get; }

		///<summary>
		/// Nombre del codificador/decodificador.
		///</summary>
		public abstract string Name { get; }

		///<summary>
		/// Algunos o todos los formatos de imagen que soporta el codificador/decodificador necesitan
		/// obligatoriamente un identificador de formato como pista.
		///</summary>
		public abstract bool RequiresFormatIdHint { get; }

		///<summary>
		/// Devuelve las opciones de decodificación compatibles para el codificador/decodificador, a partir de
		/// unas opciones de decodificación de referencia.
		///</summary>
		public abstract DecodingOptions GetCompatibleDecodingOptions(DecodingOptions options);

		///<summary>
		/// Devuelve las opciones de codificación compatibles para el codificador/decodificador, a partir de
		/// unas opciones de codificación de referencia.
		///</summary>
		public abstract EncodingOptions GetCompatibleEncodingOptions(EncodingOptions options);

		///<summary>
		/// Lista de formatos de imagen soportados por el codificador/decodificador.
		///</summary>
		public abstract IEnumerable<ImageFormat> SupportedImageFormats { get; }

		/// <summary>
		/// Both dictionaries are created before any plugin is added, so any registration during
		/// this constructor finds them ready.
		/// </summary>
		static ImageCodec() {
			Codecs = new Dictionary<string, ImageCodec>();
			CodecReferences = new Dictionary<string, string>();
			Licensing.Checks.CheckLicense(60);
			PluginManager.AddPlugin(new WicImageCodec(), Resources.CODECS_PLUGIN_CATEGORY);
			PluginManager.AddPlugin(new GdiImageCodec(), Resources.CODECS_PLUGIN_CATEGORY);
		}

		protected ImageCodec() {}

		///<summary>
		/// Devuelve el codificador/decodificador cuyo identificador se especifica, o null si no se encontró.
		///</summary>
		public static ImageCodec FromId(string codecId) {
			// Malformed ids fail the check instead of returning null. Only a well-formed id that
			// is not registered yields null.
			CalneDor.Core.Checks.CheckTrue(IsValidCodecId(codecId));
			// "null" is a valid id that stands for no codec, so it returns null without a lookup.
			if (codecId == "null") return null;
			ImageCodec codec;
			Codecs.TryGetValue(codecId, out codec);
			return codec;
		}

		///<summary>
		/// Devuelve el codificador por defecto del formato de imagen cuyo identificador se especifica, o
		/// null si no se encontró.
		///</summary>
		public static ImageCodec FromFormatId(string formatId) {
			// The false argument rejects the "null" format id here, so only real formats can have
			// a default codec.
			CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
			string codecId;
			return CodecReferences.TryGetValue(formatId, out codecId) ? FromId(codecId) : null;
		}

		///<summary>
		/// Devuelve el indicador de BitDepths que corresponde a una profundidad de bits.
		///</summary>
		private static BitDepths ToBitDepths(BitDepth bitDepth) {
			switch (bitDepth) {
				case BitDepth.Bpp8: return BitDepths.Bpp8;
				case BitDepth.Bpp16: return BitDepths.Bpp16;
				case BitDepth.Bpp32: return BitDepths.Bpp32;
				case BitDepth.Bpp64: return BitDepths.Bpp64;
				default: return BitDepths.None;
			}
		}

		///<summary>
		/// Devuelve el formato de imagen cuyo identificador se especifica, o ImageFormat.Unknown si no se
		/// encontró.
		///</summary>
		public static ImageFormat GetImageFormat(string formatId) {
			CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));
			// The "null" format id always maps to Unknown, even if some codec were registered
			// under it.
			if (formatId == "null") return ImageFormat.Unknown;
			string codecId;
			// The indexer cannot miss here, because every value in CodecReferences was checked
			// against Codecs by Register or SetCodec.
			return CodecReferences.TryGetValue(formatId, out codecId) ?
				Codecs[codecId].GetImageFormatFromId(formatId) : ImageFormat.Unknown;
		}

		///<summary>
		/// Lista de todas las extensiones reconocidas como archivos de imagen por los codificadores/decod-
		/// ificadores registrados, sin duplicados.
		///</summary>
		public static IEnumerable<string> GetSupportedExtensions() {
			// A shared extension listed by several formats or codecs appears only once.
			return Codecs.Values
				.SelectMany(codec => codec.SupportedImageFormats.SelectMany(format => format.FileExtensions))
				.Distinct();
		}
		
		///<summary>
		/// Comprueba si un identificador de codificador/decodificador es válido para este sistema.
		///</summary>
		public static bool IsValidCodecId(string codecId, bool allowUnknown = true) {
			// Only non-empty, purely letter-or-digit ids are accepted. "null" passes unless
			// allowUnknown is false.
			if (String.IsNullOrEmpty(codecId)) return false;
			if (!codecId.All(Char.IsLetterOrDigit)) return false;
			if (!allowUnknown && codecId == "null") return false;
			return true;
		}

		///<summary>
		/// Establece el codificador/decodificador por defecto para el formato de imagen especificado.
		///</summary>
		public static void SetCodec(string formatId, string codecId) {
			// Both ids must already be known. This method only redirects an existing format to a
			// registered codec and never adds new entries.
			CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
			CalneDor.Core.Checks.CheckTrue(IsValidCodecId(codecId));
			if (!CodecReferences.ContainsKey(formatId)) throw new ArgumentException(
				String.Format(Resources.CODECS_HASH_FORMAT_UNKNOWN_F1, formatId));
			if (!Codecs.ContainsKey(codecId)) throw new ArgumentException(
				String.Format(Resources.CODECS_HASH_CODEC_UNKNOWN_F1, codecId));
			CodecReferences[formatId] = codecId;
		}

		///<summary>
		/// Indica si el codificador/decodificador soporta el formato de imagen especificado.
		///</summary>
		public bool IsFormatSupported(string formatId) {
			CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));
			// The "null" format is never reported as supported by any codec.
			if (formatId == "null") return false;
			return SupportedImageFormats.Any(a => a.Id == formatId);
		}

		/// <summary>
		/// Codec ids key Codecs, and format ids key CodecReferences. The first registered codec
		/// that lists a format becomes its default, and later codecs never replace it here. Only
		/// SetCodec can change that default afterwards. A repeated codec id throws before anything
		/// is added, so a rejected codec leaves both dictionaries untouched.
		/// </summary>
		internal static void Register(ImageCodec codec){
			CalneDor.Core.Checks.CheckNotNull(codec);
			string codecId = codec.Id;
			if (Codecs.ContainsKey(codecId)) throw new InvalidOperationException(
				String.Format(Resources.CODECS_ADD_DUPLICATED_ID_F1, codecId));
			Codecs.Add(codecId, codec);
			// These are format ids, not file extensions. They must
			// match the keys that FromFormatId, GetImageFormat and SetCodec look up.
			foreach (string formatId in codec.SupportedImageFormats.Select(a => a.Id))
				if (!CodecReferences.ContainsKey(formatId)) CodecReferences.Add(formatId, codecId);
		}

		///<summary>
		/// Decodifica en memoria un directorio que representa una imagen especificada a partir de sus características,
		/// y devuelve la imagen decodificada, como objeto Picture.
		///</summary>
		/// <seealso cref="DecodeFile"/>
		/// <seealso cref="DecodeStream"/>
		public virtual Picture DecodeDirectory(string path, PictureDomain domain, string formatIdHint,
			DecodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler
			checkStop = null) {
			// Directory decoding is opt-in, so codecs that do not override this reject the call
			// naming their own id.
			throw new NotSupportedException(String.Format(Resources.CODECS_DECODE_NEXISTING_F1, Id));
		}

		///<summary>
		/// Decodifica en memoria un archivo de imagen especificado a partir de sus características, y devuelve
		/// la imagen decodificada, como objeto Picture.
		///</summary>
		/// <remarks>
		/// La implementación base de este método abre y cierra el archivo automáticamente.
		/// </remarks>
		/// <seealso cref="DecodeDirectory"/>
		/// <seealso cref="DecodeStream"/>
		public virtual Picture DecodeFile(string path, PictureDomain domain, string formatIdHint,
			DecodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler
			checkStop = null) {
			CalneDor.Core.Checks.CheckFileExists(path);
			// The hint may be "null", since the default check allows it.
			CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatIdHint));
			CalneDor.Core.Checks.CheckNotNull(options);
			FileStream stream = null;
			try {
				stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
				return DecodeStream(stream, domain, formatIdHint, options, updateStatus, checkStop);
			} catch (Exception ex) {
				throw new PictureException(String.Format(Resources.CODECS_DECODE_FILE_F3, Id, path, formatIdHint), ex);
			} finally {
				if (stream != null) {
					stream.Close();
					stream.Dispose();
				}
			}
		}

		///<summary>
		/// Decodifica en memoria un flujo de datos de imagen especificado a partir de sus características, y
		/// devuelve la imagen decodificada, como objeto Picture.
		///</summary>
		/// <seealso cref="DecodeDirectory"/>
		/// <seealso cref="DecodeFile"/>
		public virtual Picture DecodeStream(Stream stream, PictureDomain domain, string formatIdHint,
			DecodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler
			checkStop = null) {
			// Stream decoding is opt-in. DecodeFile relies on it, so a codec that does not
			// override this cannot decode files either.
			throw new NotSupportedException(String.Format(Resources.CODECS_DECODE_STREAM_F1, Id));
		}

		///<summary>
		/// Codifica una imagen especificada a partir de sus características a un directorio, en el directorio
		/// especificado por su ruta, usando el formato de imagen especificado por su identificador.
		///</summary>
		/// <seealso cref="EncodeFile"/>
		/// <seealso cref="EncodeStream"/>
		public virtual void EncodeDirectory(Picture picture, string path, string formatId, EncodingOptions options,
			SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null) {
			throw new NotSupportedException(String.Format(Resources.CODECS_ENCODE_NWRITE_F1, Id));
		}
		
		///<summary>
		/// Codifica una imagen especificada a partir de sus características a un archivo, en el archivo
		/// especificado por su ruta, usando el formato de imagen especificado por su identificador.
		///</summary>
		/// <remarks>
		/// <para>La imagen debe estar en la ubicación PictureLocation.Center antes de codificar.</para>
		/// 
		/// <para>La implementación base de este método abre y cierra el archivo automáticamente, y requiere
		/// que el formato de imagen admita la escritura en secuencias.</para>
		/// </remarks>
		/// <seealso cref="EncodeDirectory"/>
		/// <seealso cref="EncodeStream"/>
		public virtual void EncodeFile(Picture picture, string path, string formatId, EncodingOptions options,
			SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null) {
			// The picture must be centered and the format supported by this codec before any file
			// is touched.
			Checks.CheckPicture(picture, true);
			CalneDor.Core.Checks.CheckPath(path);
			CalneDor.Core.Checks.CheckEqual(picture.Location, PictureLocation.Memory);
			CalneDor.Core.Checks.CheckTrue(IsFormatSupported(formatId));
			CalneDor.Core.Checks.CheckNotNull(options);
			ImageFormat imageFormat = GetImageFormatFromId(formatId);
			// Both the file and the stream paths write sequentially, so a format without the
			// StreamWrite flag is refused before the file is created.
			if ((imageFormat.SupportedOptions & ImageFormatOptions.StreamWrite) != ImageFormatOptions.StreamWrite)
				throw new NotSupportedException(String.Format(Resources.CODECS_ENCODE_STREAM_F2, Id, formatId));
			// FileMode.Create truncates an existing file. The stream is opened only after every
			// check has passed, so an invalid call leaves the target untouched. Failures while
			// opening the file happen outside the try block and are not wrapped in
			// PictureException.
			var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
			try {
				EncodeStream(picture, fileStream, formatId, options, updateStatus, checkStop);
			} catch (Exception ex) {
				throw new PictureException(String.Format(Resources.CODECS_ENCODE_FILE_F3, Id, path, formatId), ex);
			} finally {
				fileStream.Close();
				fileStream.Dispose();
			}
		}
		
		///<summary>
		/// Codifica una imagen especificada a partir de sus características a una secuencia, usando el formato
		/// de imagen especificado por su identificador, con un tamaño no superior al especificado.
		///</summary>
		/// <seealso cref="EncodeStream"/>
		public virtual Stream EncodeStream(Picture picture, string formatId, long projectedFileSize,
			short minimumQuality, short maximumQuality, EncodingOptions options, SimpleStatusEventHandler updateStatus
			= null, SimpleCheckStopEventHandler checkStop = null) {
			// Size-bounded encoding is opt-in, and the base rejects it with this codec's id.
			throw new NotSupportedException(String.Format(Resources.CODECS_ENCODE_NEXISTING_F1, Id));
		}
		
		///<summary>
		/// Codifica una imagen a partir de sus características a una secuencia, en la secuencia especificada,
		/// usando el formato de imagen especificado por su identificador.
		///</summary>
		/// <remarks>
		/// La imagen debe estar en la ubicación PictureLocation.Center antes de codificar.
		/// </remarks>
		/// <seealso cref="EncodeDirectory"/>
		/// <seealso cref="EncodeFile"/>
		public virtual void EncodeStream(Picture picture, Stream stream, string formatId, EncodingOptions options,
			SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null) {
			// Stream encoding is opt-in. EncodeFile relies on it, so a codec that does not
			// override this cannot encode files.
			throw new NotSupportedException(String.Format(Resources.CODECS_ENCODE_NEXISTING_F1, Id));
		}
		
		///<summary>
		/// Calcula el valor de BitDepth para codificación a un formato de imagen determinado.
		///</summary>
		protected BitDepth GetTargetBitDepth(EncodingOptions encodingOptions, ImageFormat imageFormat,
			BitDepth bitDepthSource) {
			// Automatic never throws here; it picks the nearest depth the format supports for the
			// source depth.
			if (encodingOptions.BitDepth == BitDepth.Undefined)
				return Picture.GetNearestSupportedBitDepth(bitDepthSource, imageFormat.SupportedBitDepths);
			BitDepth bitDepthTarget = encodingOptions.BitDepth;
			// This is a flag test. For example, if SupportedBitDepths holds the 8 and 16 flags and
			// the target is 16, the AND gives 16, which equals the target, so it passes. A target
			// holding any unsupported flag fails the test.
			if ((imageFormat.SupportedBitDepths & ToBitDepths(bitDepthTarget)) != ToBitDepths(bitDepthTarget)) throw new
				InvalidOperationException(String.Format(Resources.CODECS_UNSUPPORTED_BITDEPTH_F1, bitDepthTarget));
			return bitDepthTarget;
		}

		///<summary>
		/// Devuelve el formato de imagen cuyo identificador se especifica, o ImageFormat.Unknown si no se
		/// encontró.
		///</summary>
		public ImageFormat GetImageFormatFromId(string formatId) {
			CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));
			ImageFormat imageFormat = SupportedImageFormats.FirstOrDefault(a => a.Id == formatId);
			// FirstOrDefault returns default(ImageFormat) when nothing matches. That empty value
			// is mapped to ImageFormat.Unknown so callers test a single "not found" value.
			return imageFormat.Equals(default(ImageFormat)) ? ImageFormat.Unknown : imageFormat;
		}

		///<summary>
		/// Intenta descubrir el formato de imagen que se corresponde con un directorio, llamando al auto-identificador
		/// de cada codificador/decodificador.
		///</summary>
		public static ImageFormat FindImageFormatFromDirectory(string path, bool checkContent) {
			ImageFormat imageFormat = ImageFormat.Unknown;
			// The probe stops at the first codec that recognises the input, so the result depends
			// on Dictionary enumeration order when several codecs claim it. With no codecs
			// registered, the result is Unknown.
			foreach (ImageCodec codec in Codecs.Values) {
				imageFormat = codec.GetImageFormatFromDirectory(path, checkContent);
				if (!imageFormat.IsUnknown) break;
			}
			return imageFormat;
		}

		///<summary>
		/// Intenta descubrir el formato de imagen que se corresponde con un archivo de imagen, llamando al auto-
		/// identificador de cada codificador/decodificador.
		///</summary>
		public static ImageFormat FindImageFormatFromFile(string path, bool checkContent) {
			ImageFormat imageFormat = ImageFormat.Unknown;
			// The first codec that does not return Unknown wins. With checkContent false, the base
			// codecs match by extension only.
			foreach (ImageCodec codec in Codecs.Values) {
				imageFormat = codec.GetImageFormatFromFile(path, checkContent);
				if (!imageFormat.IsUnknown) break;
			}
			return imageFormat;
		}
		
		///<summary>
		/// Intenta descubrir el formato de imagen que se corresponde con un flujo de datos, llamando al auto-
		/// identificador de cada codificador/decodificador.
		///</summary>
		public static ImageFormat FindImageFormatFromStream(Stream stream) {
			ImageFormat imageFormat = ImageFormat.Unknown;
			// Each codec probes the same stream in turn. Any position change made by one probe is
			// seen by the next.
			foreach (ImageCodec codec in Codecs.Values) {
				imageFormat = codec.GetImageFormatFromStream(stream);
				if (!imageFormat.IsUnknown) break;
			}
			return imageFormat;
		}
		
		///<summary>
		/// Intenta descubrir el formato de imagen que se corresponde con un directorio.
		///</summary>
		public virtual ImageFormat GetImageFormatFromDirectory(string path, bool checkContent) {
			// The base recognises no directories, so only overriding codecs take part in directory
			// probing.
			return ImageFormat.Unknown;
		}
		
		///<summary>
		/// Intenta descubrir el formato de imagen que se corresponde con un archivo de imagen.
		///</summary>
		public virtual ImageFormat GetImageFormatFromFile(string path, bool checkContent) {
			ImageFormat imageFormat = ImageFormat.Unknown;
			// The base implementation only matches by extension, so asking for a content check
			// always yields Unknown unless a derived codec overrides this.
			if (!checkContent) {
				string extension = System.IO.Path.GetExtension(path);
				foreach (ImageFormat format in SupportedImageFormats)
					if (format.HasExtension(extension)) { imageFormat = format; break; }
			}
			return imageFormat;
		}
		
		///<summary>
		/// Intenta descubrir el formato de imagen que se corresponde con un flujo de datos.
		///</summary>
		public virtual ImageFormat GetImageFormatFromStream(Stream stream) {
			// The base never recognises streams and does not read from them.
			return ImageFormat.Unknown;
		}
	}
}
