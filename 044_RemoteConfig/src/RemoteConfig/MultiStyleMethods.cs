/*
 * Extension method that merges style2 into style1. It narrows style1's target type when style2
 * targets a derived type. It merges style2's BasedOn chain first, then appends style2's setters
 * and triggers. Resources are copied by key, overwriting keys that style1 already has.
 */
using System;
using System.Windows;

namespace RemoteConfig
{
	public static class MultiStyleMethods
	{
		public static void Merge(this Style style1, Style style2)
		{
			if (style1 == null)
			{
				throw new ArgumentNullException("style1");
			}

			if (style2 == null)
			{
				throw new ArgumentNullException("style2");
			}

			if (style1.TargetType.IsAssignableFrom(style2.TargetType))
			{
				style1.TargetType = style2.TargetType;
			}

			if (style2.BasedOn != null)
			{
				// Merging the base first puts style2's own setters after those of its base, so for
				// the same property they come later in the list.
				style1.Merge(style2.BasedOn);
			}

			foreach (SetterBase item in style2.Setters)
			{
				style1.Setters.Add(item);
			}

			foreach (TriggerBase item in style2.Triggers)
			{
				style1.Triggers.Add(item);
			}

			foreach (object key in style2.Resources.Keys)
			{
				style1.Resources[key] = style2.Resources[key];
			}
		}
	}
}
