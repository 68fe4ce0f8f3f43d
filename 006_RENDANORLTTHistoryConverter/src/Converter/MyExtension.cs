/*
 * Replaces only the last occurrence, so "a.b.c" with "." → "_" gives "a.b_c", and a missing
 * substring leaves the source unchanged.
 */
using System;
using System.Collections.Generic;

namespace RENDANOR.LTT.HistoryConverter.Converter
{
    public static class MyExtension
	{
		public static string ReplaceLastOccurrence(this string source, string find, string replace)
		{
			int place = source.LastIndexOf(find);

			if (place == -1)
				return source;

			string result = source.Remove(place, find.Length).Insert(place, replace);
			return result;
		}
	}
}
