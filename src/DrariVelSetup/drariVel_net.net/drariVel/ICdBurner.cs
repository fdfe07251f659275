/*
 * Declares the dispatch-only COM interface that CD implements, fixing a DispId for each method so
 * that late-bound callers bind by those numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace drariVel
{
	[Guid("D6F88E95-8A27-4ae6-B6DE-0542A0FC7039")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ICdBurner
	{
		[DispId(2)]
		void CloseDisc();

		[DispId(3)]
		void AddFileReference(string f);

		[DispId(4)]
		void RemoveFileReference(string f);

		[DispId(5)]
		int BurnCount();

		[DispId(6)]
		void Start(bool fSimulate, bool fEject, string volName);
		 
		[DispId(7)]
		void Stop();

		[DispId(8)]
		bool IsBurnInProgress();
		
		/// <summary>
		/// Returns the GetLastError status code alongside the step counts.
		/// </summary>
		[DispId(9)]
		int BlockProgress(ref int nCompletedSteps, ref int nTotalSteps);

		[DispId(10)]
		bool CanStart();

		[DispId(11)]
		int GetLastError();
	}
}
