// Stand-in for the XPBurn component, which burns data CDs on a Windows XP (IMAPI) recorder.
// The recorder is the folder that XPBURN_DRIVE names; its disc is blank while the folder is empty,
// and a burn copies each file to <drive>/<VolumeName>/<name on CD>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace XPBurn
{
	public delegate void NotifyCDProgress(int nCompletedSteps, int nTotalSteps);

	public enum RecordType
	{
		afData
	}

	public struct Media
	{
		public bool isBlank;
	}

	public class XPBurnCD
	{
		private string m_Drive = Environment.GetEnvironmentVariable("XPBURN_DRIVE");
		private List<Stream> m_Streams = new List<Stream>();

		public event NotifyCDProgress BlockProgress;
		public event Action<uint> BurnComplete;
		public event Action<int> ClosingDisc;
		public event Action<int> PreparingBurn;

		public Dictionary<string, string> FilesToBurn { get; } = new Dictionary<string, string>();
		public string VolumeName { get; set; }
		public RecordType ActiveFormat { get; set; }
		public bool Cancel { get; set; }

		public XPBurnCD()
		{
			if (!IsRecorderReady())
			{
				throw new IOException("No recorder at XPBURN_DRIVE");
			}
		}

		public bool IsRecorderReady()
		{
			return Directory.Exists(m_Drive);
		}

		public Media MediaInfo
		{
			get { return new Media { isBlank = !Directory.EnumerateFileSystemEntries(m_Drive).Any() }; }
		}

		public void AddFile(string filename, string nameOnCD)
		{
			if (!File.Exists(filename))
			{
				throw new FileNotFoundException(null, filename);
			}
			FilesToBurn[filename] = nameOnCD.Substring(Path.GetPathRoot(nameOnCD).Length);
		}

		public void RemoveFile(string filename)
		{
			FilesToBurn.Remove(filename);
		}

		public void RecordDisc(bool simulate, bool ejectAfterBurn)
		{
			if (!MediaInfo.isBlank)
			{
				throw new IOException("The disc is not blank");
			}
			Cancel = false;
			List<KeyValuePair<string, string>> files = FilesToBurn.ToList();
			new Thread(() => Burn(files, simulate)).Start();
		}

		private void Burn(List<KeyValuePair<string, string>> files, bool simulate)
		{
			PreparingBurn?.Invoke(files.Count);
			for (int i = 0; i < files.Count; i++)
			{
				Thread.Sleep(100);
				if (Cancel)
				{
					BurnComplete?.Invoke(1);
					return;
				}
				Stream source = File.OpenRead(files[i].Key);
				m_Streams.Add(source);
				if (!simulate)
				{
					string target = Path.Combine(m_Drive, VolumeName, files[i].Value);
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					using (Stream copy = File.Create(target))
					{
						source.CopyTo(copy);
					}
				}
				BlockProgress?.Invoke(i + 1, files.Count);
			}
			ClosingDisc?.Invoke(0);
			BurnComplete?.Invoke(0);
		}

		public void CloseFileStream()
		{
			m_Streams.ForEach(s => s.Dispose());
			m_Streams.Clear();
		}
	}
}
