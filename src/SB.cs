using System;
using System.Globalization;
using System.Text;

/// <summary>
/// String building helpers over one reused StringBuilder. Str joins its arguments,
/// FormatStr fills a format string, NumberStr writes a number with thousands separators and
/// appends the rest, and Add returns the builder holding just the value.
/// </summary>
public class SB
{
	private static readonly StringBuilder builder = new StringBuilder();

	public static StringBuilder Add(object value)
	{
		builder.Length = 0;
		builder.Append(value);
		return builder;
	}

	public static string Str(params object[] values)
	{
		builder.Length = 0;
		for (int i = 0; i < values.Length; ++i)
		{
			builder.Append(values[i]);
		}
		return builder.ToString();
	}

	public static string FormatStr(string format, params object[] args)
	{
		builder.Length = 0;
		builder.AppendFormat(format, args);
		return builder.ToString();
	}

	public static string NumberStr(object number, params object[] values)
	{
		builder.Length = 0;
		IFormattable formattable = number as IFormattable;
		if (formattable != null)
		{
			builder.Append(formattable.ToString("#,0.##", CultureInfo.InvariantCulture));
		}
		else
		{
			builder.Append(number);
		}
		for (int i = 0; i < values.Length; ++i)
		{
			builder.Append(values[i]);
		}
		return builder.ToString();
	}
}
