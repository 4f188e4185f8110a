/*
 * Names a frame filter class in a loaded assembly and creates instances of it for a camera thread.
 */
using System.Reflection;

namespace Plugin_Camera.Filters
{
	public class FilterDefinition
	{
		public string Filename;
		public Assembly Assembly;
		public string ClassName;

		public FilterDefinition()
		{
		}

		public IFrameFilter Create(CameraThread thread)
		{
			IFrameFilter filter = Assembly.CreateInstance(ClassName) as IFrameFilter;

			// A missing or non-filter type yields null, skipping OnCreated.
			if (filter != null)
			{
				filter.OnCreated(thread);
			}

			return filter;
		}
	}
}
