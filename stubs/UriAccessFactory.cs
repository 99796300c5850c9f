// Stand-in for the media data service that can't be had: Ellemex.Framework.SmmBasics.UriAccessFactory
// and NMDataServicesLib.INMDSDirEntryBasicInfo. Entries are the files and folders below the local
// folder named by the environment variable EVDAZA_URI_ROOT; the URI's host and path pick the entry.
using System;
using System.IO;

namespace NMDataServicesLib
{
    /// <summary>
    /// Basic information of a directory entry of the data service.
    /// </summary>
    public interface INMDSDirEntryBasicInfo
    {
        /// <summary>
        /// Gets the entry's attribute bits: 1 (ICON_FILE_READ_ONLY is valid), plus 16 when the
        /// entry is read-only.
        /// </summary>
        Int32 GetAttributes();
    }
}

namespace Ellemex.Framework.SmmBasics
{
    using NMDataServicesLib;

    /// <summary>
    /// Opens the entries of the data service by their URI.
    /// </summary>
    public static class UriAccessFactory
    {
        private const String RootVariable = "EVDAZA_URI_ROOT";

        /// <summary>
        /// Opens the entry that the URI names as T, or returns null when there is none.
        /// </summary>
        public static T OpenUriAs<T>(Uri uri) where T : class
        {
            if (uri == null)
                throw new ArgumentNullException("uri");

            var root = Environment.GetEnvironmentVariable(RootVariable);
            if (String.IsNullOrEmpty(root))
                return null;

            var path = Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            if (!File.Exists(path) && !Directory.Exists(path))
                return null;

            return new DirEntry(path) as T;
        }

        private sealed class DirEntry : INMDSDirEntryBasicInfo
        {
            private const Int32 AttributesValid = 1;
            private const Int32 ReadOnly = 16;

            private readonly String path;

            public DirEntry(String path)
            {
                this.path = path;
            }

            public Int32 GetAttributes()
            {
                var isReadOnly = (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;
                return AttributesValid | (isReadOnly ? ReadOnly : 0);
            }
        }
    }
}
