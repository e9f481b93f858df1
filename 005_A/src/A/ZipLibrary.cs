using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using SBZipUtil;

namespace A
{
	/// <summary>
	/// manages access to an individual zip file
	/// </summary>
	public class ZipLibrary
	{
        /// <summary>
        /// Every method delegates to this archive object, which is created once per instance.
        /// </summary>
        DataArchive zipFile;

		public ZipLibrary(string archiveName)
		{
			zipFile = new DataArchive(archiveName);
		}

        public DataArchive Archive
        {
            get { return this.zipFile; }
        }

        /// <summary>
        /// gets a memory stream corresponding to a file from the 
        /// zip file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public MemoryStream GetStream(string fileName)
        {
            return zipFile.GetStream(fileName);
        }

        /// <summary>
        /// returns an array of filenames from the specified directory
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public string[] GetFileNames(string directory)
        {
            return zipFile.GetFileNames(directory);
        }

        /// <summary>
        /// queries if the zipfile contains a matching file
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool Contains(string file)
        {
            return zipFile.Contains(file);
        }
    }
}
