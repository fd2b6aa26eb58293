/*
 * Collects machine identifier strings from WMI instances and combines them into composite keys.
 * Each value is computed once and kept in a CachedLoadedNN/CachedValueNN pair of static fields.
 * ReadProcessorId2 and the three Query methods each walk the instances of one management class and
 * take the first non-empty value of one property. ReadDiskSerial2, ReadMacAddress and ReadUuid
 * memoize the Query results, and BuildMacKey and ReadBiosSerial2 build on those readers, so
 * whichever composite is asked for first runs the underlying queries. Failures are swallowed and
 * give an empty or unchanged value instead of an exception.
 */
using System;
using System.Management;
using System.Runtime.CompilerServices;

namespace App.Security
{
	internal sealed partial class CacheStore
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadProcessorId2()
		{
			// The loaded flag is set after the try block even when it throws, so a failed lookup
			// is not retried and CachedValue09 keeps whatever it held before.
			if (!CacheStore.CachedLoaded09)
			{
				try
				{
					// A non-empty value from GetCurrentKey is used as is, and the WMI query below
					// is skipped entirely.
					string text = (string)CacheStore.GetCurrentKey();
					if (text.Length == 0)
					{
						text = string.Empty;
						ManagementClass managementClass = new ManagementClass((string)CacheStore.BoxInt(1492));
						ManagementObjectCollection instances = managementClass.GetInstances();
						foreach (object obj in instances)
						{
							ManagementObject managementObject = (ManagementObject)obj;
							// The test sits at the top of the loop, so once an instance yields a
							// value the walk ends on the next iteration and later instances never
							// overwrite it.
							if (!text.Equals(string.Empty))
							{
								break;
							}
							try
							{
								bool flag = managementObject[ResourceLookup.ResourceTable.PccHb0Wiv(1562)] != null;
								if (flag)
								{
									// The property is cast to bool, so an instance whose value is
									// not a bool throws here and the empty catch below moves on to
									// the next instance.
									bool flag2 = (bool)managementObject[(string)CacheStore.BoxInt(1562)];
									if (flag2 && managementObject[(string)CacheStore.BoxInt(1584)] != null)
									{
										bool flag3 = managementObject[(string)CacheStore.BoxInt(1584)].ToString().Length > 0;
										if (flag3)
										{
											// The stored reading is upper-cased, and then
											// ReplaceText removes the text under key 1608 by
											// replacing it with nothing.
											text = (string)CacheStore.ToUpperCase(managementObject[(string)CacheStore.BoxInt(1584)].ToString());
											text = (string)CacheStore.ReplaceText(text, CacheStore.BoxInt(1608), "");
										}
									}
								}
							}
							catch
							{
							}
						}
					}
					// This line is reached even when no instance qualified, and in that case the
					// cached value is the empty string.
					CacheStore.CachedValue09 = text;
				}
				catch
				{
				}
				CacheStore.CachedLoaded09 = true;
			}
			bool flag4 = CacheStore.CachedValue09 == string.Empty;
			if (flag4)
			{
				CacheStore.CachedValue09 = "";
			}
			return CacheStore.CachedValue09;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string BuildMacKey()
		{
			bool flag = CacheStore.CachedLoaded10;
			if (!flag)
			{
				try
				{
					// The string under key 990 sits between the two readings. Both readers cache,
					// so repeated calls reuse earlier WMI results, and an exception leaves
					// CachedValue10 unchanged while still marking it loaded.
					CacheStore.CachedValue10 = (string)CacheStore.ConcatThree(CacheStore.ReadProcessorId2(), CacheStore.BoxInt(990), CacheStore.ReadMacAddress());
				}
				catch
				{
				}
				CacheStore.CachedLoaded10 = true;
			}
			bool flag2 = CacheStore.CachedValue10 == string.Empty;
			if (flag2)
			{
				CacheStore.CachedValue10 = "";
			}
			return CacheStore.CachedValue10;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadBiosSerial2()
		{
			bool flag = CacheStore.CachedLoaded11;
			if (!flag)
			{
				try
				{
					// The five parts go to ConcatArray in this fixed order, with the strings under
					// key 990 from the two lookups placed between the three readings, so
					// reordering them changes every stored key.
					string[] array = new string[5];
					array[0] = (string)CacheStore.ReadProcessorId2();
					array[1] = ResourceLookup.ResourceTable.PccHb0Wiv(990);
					array[2] = CacheStore.ReadMacAddress();
					array[3] = (string)CacheStore.BoxInt(990);
					array[4] = (string)CacheStore.ReadDiskSerial2();
					CacheStore.CachedValue11 = (string)CacheStore.ConcatArray(array);
				}
				catch
				{
				}
				CacheStore.CachedLoaded11 = true;
			}
			bool flag2 = CacheStore.CachedValue11 == string.Empty;
			if (flag2)
			{
				CacheStore.CachedValue11 = "";
			}
			return CacheStore.CachedValue11;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadDiskSerial2()
		{
			// There is no try block here because QueryFirstPropertyValue catches its own failures
			// and returns the empty string. The flag is therefore always set, and an empty result
			// is cached like any other.
			bool flag = !CacheStore.CachedLoaded12;
			if (flag)
			{
				CacheStore.CachedValue12 = CacheStore.QueryFirstPropertyValue();
				CacheStore.CachedLoaded12 = true;
			}
			return CacheStore.CachedValue12;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryFirstPropertyValue()
		{
			string result;
			try
			{
				string text = string.Empty;
				// Walks the instances of the class named under key 860 and keeps the first
				// instance whose property under key 1614 has a non-null, non-empty value.
				ManagementClass managementClass = new ManagementClass(ResourceLookup.ResourceTable.PccHb0Wiv(860));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (object obj in instances)
				{
					ManagementObject managementObject = (ManagementObject)obj;
					try
					{
						bool flag = managementObject.Properties[(string)CacheStore.BoxInt(1614)] != null;
						if (flag)
						{
							bool flag2 = managementObject.Properties[(string)CacheStore.BoxInt(1614)].Value != null;
							if (flag2)
							{
								bool flag3 = text.Equals(string.Empty);
								if (flag3)
								{
									text = managementObject.Properties[ResourceLookup.ResourceTable.PccHb0Wiv(1614)].Value.ToString();
									bool flag4 = text.Length != 0;
									if (flag4)
									{
										break;
									}
									// An empty value is reset so that the emptiness check above
									// lets the next instance be tried.
									text = string.Empty;
								}
							}
						}
					}
					catch
					{
					}
				}
				bool flag5 = text.Equals(string.Empty);
				if (flag5)
				{
					text = "";
				}
				result = text;
			}
			catch
			{
				// Any failure outside the per-instance handler, such as creating the class or
				// enumerating its instances, gives the empty string.
				result = "";
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadMacAddress()
		{
			bool flag = !CacheStore.CachedLoaded13;
			if (flag)
			{
				CacheStore.CachedValue13 = CacheStore.QueryMacAddress();
				CacheStore.CachedLoaded13 = true;
			}
			return CacheStore.CachedValue13;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryMacAddress()
		{
			string result;
			try
			{
				string text = string.Empty;
				// Follows the same walk as QueryFirstPropertyValue over the same class key, but
				// reads the property under key 776.
				ManagementClass managementClass = new ManagementClass(ResourceLookup.ResourceTable.PccHb0Wiv(860));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (object obj in instances)
				{
					ManagementObject managementObject = (ManagementObject)obj;
					try
					{
						bool flag = text.Equals(string.Empty);
						if (flag)
						{
							bool flag2 = managementObject.Properties[ResourceLookup.ResourceTable.PccHb0Wiv(776)] != null;
							if (flag2)
							{
								bool flag3 = managementObject.Properties[ResourceLookup.ResourceTable.PccHb0Wiv(776)].Value != null;
								if (flag3)
								{
									text = managementObject.Properties[(string)CacheStore.BoxInt(776)].Value.ToString();
									bool flag4 = text.Length != 0;
									if (flag4)
									{
										break;
									}
									text = string.Empty;
								}
							}
						}
					}
					catch
					{
					}
				}
				bool flag5 = text == string.Empty;
				if (flag5)
				{
					text = "";
				}
				result = text;
			}
			catch
			{
				result = "";
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadUuid()
		{
			bool flag = !CacheStore.CachedLoaded14;
			if (flag)
			{
				// An exception from QueryUuid is not caught here and leaves the flag unset, so
				// the next call tries again.
				CacheStore.CachedValue14 = (string)CacheStore.QueryUuid();
				CacheStore.CachedLoaded14 = true;
			}
			return CacheStore.CachedValue14;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string QueryUuid()
		{
			string result;
			try
			{
				string text = string.Empty;
				// Looks up the class through BoxInt(860) rather than ResourceTable and reads the
				// property under key 1308. Otherwise it follows QueryMacAddress: the first
				// non-empty value wins, and the result is the empty string on failure.
				ManagementClass managementClass = new ManagementClass((string)CacheStore.BoxInt(860));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (object obj in instances)
				{
					ManagementObject managementObject = (ManagementObject)obj;
					try
					{
						bool flag = text.Equals(string.Empty);
						if (flag)
						{
							bool flag2 = managementObject.Properties[(string)CacheStore.BoxInt(1308)] != null;
							if (flag2)
							{
								bool flag3 = managementObject.Properties[(string)CacheStore.BoxInt(1308)].Value != null;
								if (flag3)
								{
									text = managementObject.Properties[(string)CacheStore.BoxInt(1308)].Value.ToString();
									bool flag4 = text.Length != 0;
									if (flag4)
									{
										break;
									}
									text = string.Empty;
								}
							}
						}
					}
					catch
					{
					}
				}
				bool flag5 = text.Equals(string.Empty);
				if (flag5)
				{
					text = "";
				}
				result = text;
			}
			catch
			{
				result = "";
			}
			return result;
		}
	}
}
