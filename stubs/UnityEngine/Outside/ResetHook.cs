// Stand-in plumbing for the outside libraries: EngineHost.Reset also resets their stand-ins
// (a fresh device, no recorded analytics, no billing session, no gesture subscribers).
namespace UnityEngine
{
	static class OutsideStandInsReset
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook()
		{
			EngineHost.ResetHooks += () =>
			{
				AndroidDevice.Reset();
				Analytics.Analytics.Events.Clear();
				Purchasing.UnityPurchasing.ResetState();
				FingerGestures.ResetState();
			};
		}
	}
}
