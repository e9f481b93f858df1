namespace A
{
	/// <summary>
	/// One sound in the wave cache: its file name, its samples without the wave header, and the
	/// length of the whole stream it was read from.
	/// </summary>
	public class DH
	{
		private string fileName;
		private byte[] data;
		private int length;

		public DH(string fileName, byte[] data, int length)
		{
			this.fileName = fileName;
			this.data = data;
			this.length = length;
		}

		public string FileName
		{
			get { return fileName; }
		}

		public byte[] Data
		{
			get { return data; }
		}

		public int Length
		{
			get { return length; }
		}
	}

	/// <summary>
	/// A sound effect: its cache id, its name, and the archive (TX) and entry (LX) that hold it.
	/// </summary>
	public class FH
	{
		private System.Guid id;
		private string name;
		private string entry;
		private string archive;

		public FH(System.Guid id, string name, string archive, string entry)
		{
			this.id = id;
			this.name = name;
			this.archive = archive;
			this.entry = entry;
		}

		public System.Guid MX
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public string LX
		{
			get { return entry; }
		}

		public string TX
		{
			get { return archive; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
