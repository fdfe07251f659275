/*
 * Queues every argument after the first as a file, burns them under the volume name in args[0],
 * and polls progress until the burn ends.
 */
#:project ../src/DrariVelSetup/drariVel_net.net/drariVel/drariVel.csproj
using System;
using System.Threading;

namespace drariVel
{
	public class BurnCD
	{
		public static int Main(string[] args)
		{
			ICdBurner cd = new CD();
			for (int i = 1; i < args.Length; i++)
			{
				cd.AddFileReference(args[i]);
			}
			if (!cd.CanStart())
			{
				Console.WriteLine("The burn cannot start, status " + cd.GetLastError());
				return 1;
			}
			// Setting Cancel keeps the process alive, so Ctrl+C only stops the burn and the final
			// status still prints.
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; cd.Stop(); };
			cd.Start(false, true, args[0]);
			int done = 0, total = 0;
			while (cd.IsBurnInProgress())
			{
				cd.BlockProgress(ref done, ref total);
				Console.WriteLine("Step " + done + " of " + total);
				Thread.Sleep(250);
			}
			Console.WriteLine("Status " + cd.GetLastError() + ", " + cd.BurnCount() + " files");
			cd.CloseDisc();
			return 0;
		}
	}
}
