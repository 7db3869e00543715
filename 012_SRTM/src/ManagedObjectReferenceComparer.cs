using System.Collections.Generic;

using VimApi = VimService2008;

namespace SRTM
{
	public class ManagedObjectReferenceComparer : IEqualityComparer<VimApi.ManagedObjectReference>
	{
		public bool Equals(VimApi.ManagedObjectReference x, VimApi.ManagedObjectReference y)
		{
			return x.Value == y.Value;
		}

		public int GetHashCode(VimApi.ManagedObjectReference x)
		{
			// Every reference hashes the same, so lookups that use this comparer stay correct by
			// Value but degrade to linear scans.
			return base.GetHashCode();
		}
	}
}
