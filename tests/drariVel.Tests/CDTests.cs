/*
 * Tests CD against the stub recorder, each on its own temp folder set as XPBURN_DRIVE with three
 * small files queued, checking counts, copied contents, early stop and the status codes CD
 * reports.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace drariVel.Tests
{
	public class CDTests
	{
		private string m_Drive = Directory.CreateTempSubdirectory().FullName;
		private string[] m_Files = new string[3];

		private ICdBurner NewBurner()
		{
			// Set before the CD is made, because the stub recorder reads XPBURN_DRIVE when it is
			// constructed.
			Environment.SetEnvironmentVariable("XPBURN_DRIVE", m_Drive);
			ICdBurner cd = new CD();
			string dir = Directory.CreateTempSubdirectory().FullName;
			for (int i = 0; i < m_Files.Length; i++)
			{
				m_Files[i] = Path.Combine(dir, "f" + i);
				File.WriteAllText(m_Files[i], "data" + i);
				cd.AddFileReference(m_Files[i]);
			}
			return cd;
		}

		private int BurnSteps(ICdBurner cd, bool stop)
		{
			cd.Start(false, true, "VOL");
			if (stop)
			{
				cd.Stop();
			}
			while (cd.IsBurnInProgress())
			{
				Thread.Sleep(10);
			}
			int done = 0, total = 0;
			// A stopped burn must return 2 and a finished one 7 from BlockProgress, while done is
			// what the callers compare.
			Assert.Equal(stop ? 2 : 7, cd.BlockProgress(ref done, ref total));
			return done;
		}

		[Fact]
		public void BurnsTheListedFiles()
		{
			ICdBurner cd = NewBurner();
			cd.RemoveFileReference(m_Files[2]);
			Assert.Equal(2, cd.BurnCount());
			Assert.True(cd.CanStart());
			Assert.Equal(2, BurnSteps(cd, false));
			Assert.Equal("data1", File.ReadAllText(m_Drive + "/VOL" + m_Files[1]));
			Assert.True(File.Exists(m_Drive + "/VOL" + m_Files[0]));
			Assert.False(File.Exists(m_Drive + "/VOL" + m_Files[2]));
			cd.CloseDisc();
			Assert.Equal(0, cd.GetLastError());
		}

		[Fact]
		public void StopEndsTheBurnEarly()
		{
			Assert.True(BurnSteps(NewBurner(), true) < 3);
		}

		[Fact]
		public void DiscNotBlankFailsToStart()
		{
			// Any entry in the drive folder makes the stub report a disc that is not blank.
			File.WriteAllText(Path.Combine(m_Drive, "old"), "");
			ICdBurner cd = NewBurner();
			Assert.False(cd.CanStart());
			cd.Start(false, true, "VOL");
			Assert.Equal(2, cd.GetLastError());
		}

		[Fact]
		public void NoRecorderIsIncompatible()
		{
			// With the folder gone the stub constructor throws, yet CD must still be created and
			// report 6 with no files.
			Directory.Delete(m_Drive);
			ICdBurner cd = NewBurner();
			Assert.Equal(6, cd.GetLastError());
			Assert.Equal(0, cd.BurnCount());
		}
	}
}
