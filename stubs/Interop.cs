// Stand-in for the maker's COM hosting (Founder.Interop): a COM host keeps objects by name, in
// process, where the real one runs them in a separate executable. Not the maker's code.
using System;
using System.Collections.Generic;

namespace Founder.Interop
{
	public interface IComHost
	{
		/// <summary>1 when an object is hosted under the name, else 0.</summary>
		uint Exist(string name);
		object Find(string name);
		void Shutdown();
	}

	public static class COMActivator
	{
		public static IComHost CreateExeHost()
		{
			return new ComHost();
		}

		/// <summary>Creates a T in the host, under the name when one is given.</summary>
		public static T HostCOM<T>(this IComHost host, string name = null) where T : new()
		{
			var created = new T();
			if (name != null)
				((ComHost)host).Objects[name] = created;
			return created;
		}
	}

	class ComHost : IComHost
	{
		public readonly Dictionary<string, object> Objects = new Dictionary<string, object>();

		public uint Exist(string name)
		{
			return Objects.ContainsKey(name) ? 1U : 0U;
		}

		public object Find(string name)
		{
			return Objects[name];
		}

		/// <summary>Releases every hosted object.</summary>
		public void Shutdown()
		{
			foreach (var hosted in Objects.Values)
			{
				var disposable = hosted as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			Objects.Clear();
		}
	}
}
