using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Provides functionality to set and get frequently used metadata tags.
    /// </summary>
    public sealed class ImportantTags
    {
        #region constants

        /// <summary>
        /// A boolean value indicating whether the hash code of a file should be computed in the file creation process
        /// (e.g. in the load or save process a picture). Image processing classes of the core library thus always provide
        /// a not yet initialized <see cref="TagKey.ContentHash"/> tag.
        /// </summary>
        /// <remarks>Since the computation of a complete file hash may take some time, it is complicated. It is thus disabled by default.</remarks>
        private const bool computeContentHashInFileCreation = false;

        #endregion

        #region variables

        /// <summary>
        /// A reference set of tags that should be provided in all file creation situation.
        /// </summary>
        public static readonly HashSet<TagKey> AllImportantTags = new HashSet<TagKey>(new[]
        {
            TagKey.DirectoryHash,
            TagKey.FilenameHash,
            TagKey.ContentHash,
            TagKey.VolumeName,
            TagKey.VolumeSerialNumber,
            TagKey.Path,
            TagKey.Filename,
            TagKey.Extension,
            TagKey.LastWrite,
            TagKey.FileSize,
            TagKey.ImageFormat,
            TagKey.Thumbnail
        });

        #endregion

        #region enforce licensing

        static ImportantTags()
        {
            Licensing.Checks.CheckLicense(Licensing.LicenseProcessingInfo.CalneDorSuite);
        }

        #endregion

        #region static methods

        /// <summary>
        /// The Win32API function GetVolumeInformation, encapsulated as extern method.
        /// </summary>
        /// <param name="path">The volume root path.</param>
        /// <param name="volumeName">The volume name.</param>
        /// <param name="volumeNameSize">The volume name's size.</param>
        /// <param name="volumeSN">The volume's serial number.</param>
        /// <param name="maxFilenameLength">The maximum file name length supported.</param>
        /// <param name="flags">The volume's flags describing the file system.</param>
        /// <param name="fsName">The file system name.</param>
        /// <param name="fsNameSize">The file system name's size.</param>
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(string path, System.Text.StringBuilder volumeName, uint volumeNameSize, out uint volumeSN, out uint maxFilenameLength, out uint flags, System.Text.StringBuilder fsName, uint fsNameSize);

        /// <summary>
        /// Gets the volume info of the specified directory.
        /// </summary>
        /// <param name="pathDir">The directoy that is needed to retrieve the volume root path from.</param>
        /// <param name="volumeName">The volume name.</param>
        /// <param name="volumeSN">The volume's serial number.</param>
        public static void GetVolumeInfo(string pathDir, out string volumeName, out long volumeSN)
        {
            Checks.CheckDirectoryExists(pathDir);

            // Both buffers have room for 256 characters, and their capacity is passed as the size,
            // so the API cannot write past them.
            var VolumeName = new System.Text.StringBuilder(256);
            uint VolumeSN;
            uint MaximumComponentLength;
            uint FileSystemFlags;
            var FileSystemName = new System.Text.StringBuilder(256);
            // Only the drive letter is used, so UNC or relative paths do not give a valid root
            // here. For example, "d:\pics" becomes "D:\".
            var pathRoot = char.ToUpper(pathDir[0]) + @":\";
            // The return value is ignored. If the call fails, the name may be empty and the serial
            // number is whatever the API left in the out parameter.
            GetVolumeInformation(pathRoot, VolumeName, (uint)VolumeName.Capacity, out VolumeSN, out MaximumComponentLength, out FileSystemFlags, FileSystemName, (uint)FileSystemName.Capacity);

            volumeName = VolumeName.ToString();
            volumeSN = VolumeSN;
        }

        /// <summary>
        /// Sets the computable tags that can be gathered from the specified file path: directory, file name, volume, etc.
        /// The hash values, however, cannot be computed. 
        /// </summary>
        /// <param name="tags">The metadata collection.</param>
        /// <param name="path">The file path.</param>
        /// <param name="formatId">The file's format identifier.</param>
        /// <remarks><see cref="TagKey.ContentHash"/> is not computed since it may take some time.
        /// It can be computed to a given set of metadata by <see cref="MetadataTagsComputer.ComputeHash(MetadataCollection, string)"/>.
        /// The file content must be accessible for this.</remarks>
        public static void SetImportantTags(MetadataCollection tags, string path, string formatId)
        {
            Checks.CheckNotNull(tags);
            Checks.CheckPath(path);
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));

            // The volume lookup needs an existing directory, so the file's folder must exist.
            string pathDir = Path.GetDirectoryName(path);
            string filename = Path.GetFileName(path);
            FileInfo fileInfo = new FileInfo(path);
            // The hashes are computed from the path strings, not from the file contents.
            string hashDirectory = pathDir.ComputePathHash(false);
            string hashFilename = filename.ComputePathHash(false);
            string volumeName = string.Empty;
            long volumeSN;
            // volumeName is set by this call, so its empty-string initializer is always
            // overwritten.
            GetVolumeInfo(pathDir, out volumeName, out volumeSN);

            SetImportantTags(tags, hashDirectory, hashFilename, volumeName, volumeSN, fileInfo, formatId);
        }

        /// <summary>
        /// Sets the computable tags that can be gathered from the specified file path: directory, file name, volume, etc.
        /// The hash values, however, cannot be computed.
        /// </summary>
        /// <param name="tags">The metadata collection.</param>
        /// <param name="hashDirectory">The hash of the file's directory.</param>
        /// <param name="hashFilename">The file's name.</param>
        /// <param name="volumeName">The file's volume name.</param>
        /// <param name="volumeSN">The file's volume serial number.</param>
        /// <param name="fileInfo">The file info.</param>
        /// <param name="formatId">The file's format identifier.</param>
        /// <remarks><see cref="TagKey.ContentHash"/> is not computed since it may take some time.
        /// It can be computed to a given set of metadata by <see cref="MetadataTagsComputer.ComputeHash(MetadataCollection, string)"/>.
        /// The file content must be accessible for this.</remarks>
        public static void SetImportantTags(MetadataCollection tags, string hashDirectory, string hashFilename, string volumeName, long volumeSN, FileInfo fileInfo, string formatId)
        {
            Checks.CheckNotNull(tags);
            Checks.CheckString(hashDirectory);
            Checks.CheckString(hashFilename);
            Checks.CheckNotNull(volumeName);
            Checks.CheckNotNull(fileInfo);
            Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));

            // set Metadata tags
            tags.SetTag(new MetadataTag(TagKey.DirectoryHash, hashDirectory));
            // Tags are set with SetTag, so existing values for the same keys are replaced.
            tags.SetTag(new MetadataTag(TagKey.FilenameHash, hashFilename));
            tags.SetTag(new MetadataTag(TagKey.VolumeName, volumeName));
            tags.SetTag(new MetadataTag(TagKey.VolumeSerialNumber, volumeSN.ToString()));
            // fileInfo.Length throws if the file does not exist.
            tags.SetTag(new MetadataTag(TagKey.FileSize, fileInfo.Length));
            tags.SetTag(new MetadataTag(TagKey.LastWrite, fileInfo.LastWriteTime));
            tags.SetTag(new MetadataTag(TagKey.ImageFormat, formatId));
            // Files handled here are always marked as not being archives.
            tags.SetTag(new MetadataTag(TagKey.IsArchive, false));

            // set path tags
            SetImportantTags(tags, (FileSystemInfo)fileInfo);
        }

        /// <summary>
        /// Sets the computable tags that can be gathered from a <see cref="FileSystemInfo"/>, that is, file or directory.
        /// </summary>
        /// <param name="tags">The metadata collection.</param>
        /// <param name="fileSystemInfo">The file system or directory info.</param>
        public static void SetImportantTags(MetadataCollection tags, FileSystemInfo fileSystemInfo)
        {
            Checks.CheckNotNull(tags);
            Checks.CheckNotNull(fileSystemInfo);

            // The full path is used, so relative input paths are resolved against the current
            // directory.
            SetPathTags(tags, fileSystemInfo.FullName);
        }

        /// <summary>
        /// Sets the computable tags that can be gathered from a specified path, that is, file or folder.
        /// </summary>
        /// <param name="tags">The metadata collection.</param>
        /// <param name="path">The file or directory path; folders must be specified with trailing directory separator character.</param>
        public static void SetPathTags(MetadataCollection tags, string path)
        {
            Checks.CheckNotNull(tags);
            Checks.CheckPath(path);

            string dir = Path.GetDirectoryName(path);
            // GetDirectoryName returns null for a root such as "C:\", and in that case the root
            // itself becomes the directory.
            if (dir == null) dir = path;
            dir = dir.NormalizePath(false, true);

            // set tags
            tags.SetTag(new MetadataTag(TagKey.Path, dir));
            // For a folder path with a trailing separator, the file name and extension come out
            // empty.
            tags.SetTag(new MetadataTag(TagKey.Filename, Path.GetFileNameWithoutExtension(path)));
            tags.SetTag(new MetadataTag(TagKey.Extension, Path.GetExtension(path)));
        }

        #endregion
    }
}
