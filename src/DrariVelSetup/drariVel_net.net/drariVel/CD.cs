/*
 * Wraps an XPBurnCD recorder as a COM object that queues files and burns them as a data disc,
 * keeping a status code and step counts that the burner's event handlers update. Callers add
 * files, check CanStart, call Start, then poll BlockProgress, IsBurnInProgress or GetLastError
 * until the status leaves the in-progress states.
 */
using System;
using System.Runtime.InteropServices;
using XPBurn;

namespace drariVel
{
	[GuidAttribute("13FE32AD-4BF8-495f-AB4D-6C61BD463EA4")]
	[ProgId("drariVel.CD")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CD: ICdBurner
	{
		private XPBurnCD m_CDBurner;

		/// <summary>
		/// GetLastError returns these ordinals, from BC_NONE as 0 to BC_BURN_COMPLETE as 7, so
		/// reordering the members changes the codes callers see.
		/// </summary>
		private enum BURN_CODES
		{
			BC_NONE,
			BC_STARTED,
			BC_START_FAILED,
			BC_CLOSING_DISC,
			BC_PREPARING,
			BC_INPROGRESS,
			BC_INCOMPATIBLE,
			BC_BURN_COMPLETE
		}

		private BURN_CODES m_Status;
		private int m_CompletedSteps = 0;
		private int m_TotalSteps = 0;

		public CD()
		{
			try 
			{
				m_Status = BURN_CODES.BC_NONE;
				m_CDBurner = new XPBurnCD();
				m_CDBurner.BlockProgress += new NotifyCDProgress(CDBurner_BlockProgress);
				m_CDBurner.BurnComplete += CDBurner_BurnCompleted;
				m_CDBurner.ClosingDisc += CDBurner_ClosingDisc;
				m_CDBurner.PreparingBurn += CDBurner_PreparingBurn;
			}
			catch
			{
				// If the XPBurnCD constructor throws, m_CDBurner stays null, so the guarded
				// methods do nothing and CanStart and BurnCount return false and 0.
				m_Status = BURN_CODES.BC_INCOMPATIBLE;
			}
		}

		public void CloseDisc()
		{
			if (m_CDBurner != null)
			{
				m_CDBurner.CloseFileStream();
			}
			m_Status = BURN_CODES.BC_NONE;
		}

		public void AddFileReference(string f)
		{
			if (m_CDBurner != null)
			{
				m_CDBurner.AddFile(f, f);
			}
		}

		public void RemoveFileReference(string f)
		{
			if (m_CDBurner != null)
			{
				m_CDBurner.RemoveFile(f);
			}
		}

		public int BurnCount()
		{
			return m_CDBurner != null ? m_CDBurner.FilesToBurn.Count : 0;
		}

		public bool CanStart()
		{
			if (m_CDBurner != null)
			{
				if (m_CDBurner.IsRecorderReady())
				{
					return m_CDBurner.MediaInfo.isBlank;
				}
			}
			return false;
		}

		public void Start(bool fSimulate, bool fEject, string volName)
		{
			try
			{
				// Status is set and the counters are cleared before recording, so IsBurnInProgress
				// is true at once and BlockProgress shows no steps left over from an earlier burn.
				// With no burner, the null dereference lands in the catch as BC_START_FAILED.
				m_Status = BURN_CODES.BC_INPROGRESS;
				m_CompletedSteps = 0;
				m_TotalSteps = 0;
				m_CDBurner.VolumeName = volName;				
				m_CDBurner.ActiveFormat = RecordType.afData;
				m_CDBurner.RecordDisc(fSimulate, fEject);
			}
			catch
			{
				m_Status = BURN_CODES.BC_START_FAILED;
			}
		}

		public void Stop()
		{
			if (m_CDBurner != null)
			{
				m_CDBurner.Cancel = true;
			}
		}

		public int GetLastError()
		{
			return Convert.ToInt32(m_Status);
		}

		public int BlockProgress(ref int nCompletedSteps, ref int nTotalSteps)
		{
			nCompletedSteps = m_CompletedSteps;
			nTotalSteps = m_TotalSteps;
			return GetLastError();
		}

		public bool IsBurnInProgress()
		{
			return (m_Status == BURN_CODES.BC_INPROGRESS)
				|| (m_Status == BURN_CODES.BC_CLOSING_DISC)
				|| (m_Status == BURN_CODES.BC_PREPARING);
		}

		private void CDBurner_PreparingBurn(int nEstimatedSeconds)
		{
			m_Status = BURN_CODES.BC_PREPARING;
		}

		private void CDBurner_BlockProgress(int nCompletedSteps, int nTotalSteps)
		{
			m_CompletedSteps = nCompletedSteps;
			m_TotalSteps = nTotalSteps;
			m_Status = BURN_CODES.BC_INPROGRESS;
		}

		private void CDBurner_BurnCompleted(uint status)
		{
			// A nonzero completion status is reported with the same code as a failed start.
			m_Status = status == 0 ? BURN_CODES.BC_BURN_COMPLETE : BURN_CODES.BC_START_FAILED;
		}

		private void CDBurner_ClosingDisc(int nEstimatedSeconds)
		{
			m_Status = BURN_CODES.BC_CLOSING_DISC;
		}
	}
}
