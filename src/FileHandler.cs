using System.IO;

namespace SPStudio
{
	/// <summary>
	/// Reads and writes text files a line at a time.
	/// </summary>
	public class FileHandler
	{
		private StreamReader reader = null;
		private StreamWriter writer = null;

		/// <summary>
		/// Opens a file for reading; throws when it does not exist.
		/// </summary>
		public void setReadFile(string file)
		{
			if(reader != null)
				reader.Close();
			reader = new StreamReader(file);
		}

		/// <summary>
		/// True when no line is left; the file is then closed.
		/// </summary>
		public bool isEndOfFile()
		{
			if(reader != null && reader.Peek() >= 0)
				return false;
			closeReader();
			return true;
		}

		/// <summary>
		/// Closes the file being read, if any, so that it can be written again.
		/// </summary>
		public void closeReader()
		{
			if(reader != null)
				reader.Close();
			reader = null;
		}

		/// <summary>
		/// The next line; throws past the end of the file.
		/// </summary>
		public string getLine()
		{
			string line = reader.ReadLine();
			if(line == null)
				throw new EndOfStreamException();
			return line;
		}

		/// <summary>
		/// Creates or overwrites a file for writing.
		/// </summary>
		public void setWriteFile(string file)
		{
			writer = new StreamWriter(file, false);
		}

		public void writeLine(string line)
		{
			writer.WriteLine(line);
		}

		public void closeWriter()
		{
			writer.Close();
		}
	}
}
