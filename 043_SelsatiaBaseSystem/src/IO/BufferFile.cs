#region using

using System;
using System.IO;

#endregion

namespace Selsatia.BaseSystem.IO
{
	/// <summary>
	/// Represents a temporarily stored file.
	/// </summary>
	public class BufferFile : IDisposable
	{
		#region private fields

		/// <summary>
		/// Opened in the constructor and set to null on dispose; later use then throws
		/// NullReferenceException.
		/// </summary>
		private FileStream stream;

		#endregion

		#region constructors

		/// <summary>
		/// Create a new instance of <see cref="BufferFile"/>.
		/// </summary>
		/// <param name="filePath">File path to location of the temporarily stored file.</param>
		public BufferFile(string filePath)
		{
			FilePath = filePath;

			// FileMode.Create truncates any file already at the path, so an earlier buffer file
			// there is lost.
			OpenStream();
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets the file path where file is stored.
		/// </summary>
		public string FilePath { private set; get; }

		/// <summary>
		/// Gets the stream containing content of the file.
		/// </summary>
		public Stream Content
		{
			// Each read rewinds to the start, so callers get the whole content after CopyFrom left
			// the position at the end.
			get
			{
				stream.Position = 0;
				return stream;
			}
		}

		#endregion

		#region public methods

		public void Dispose()
		{
			DisposeStream();
		}

		/// <summary>
		/// Deletes the file.
		/// </summary>
		public void Delete()
		{
			// Disposing does not delete the file; Delete should follow Dispose, because the open
			// stream holds the file.
			if (File.Exists(FilePath))
			{
				File.Delete(FilePath);
			}
		}

		/// <summary>
		/// Copies the content of the input stream to temp file.
		/// </summary>
		/// <param name="from">Input stream.</param>
		public void CopyFrom(Stream from)
		{
			// Copies in 50 KB chunks and appends at the current position, so repeated calls add
			// content rather than replace it.
			from.CopyTo(stream, 51200);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Opens file stream.
		/// </summary>
		private void OpenStream()
		{
			stream = new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite);
		}

		/// <summary>
		/// Dispose the file stream.
		/// </summary>
		private void DisposeStream()
		{
			if (stream != null)
			{
				stream.Dispose();
				stream = null;
			}
		}

		#endregion
	}
}
