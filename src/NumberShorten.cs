/*
 * Shortens numbers for display. It divides by the largest power of a thousand the number exceeds,
 * keeps one decimal place and appends a suffix letter from k up to y. The int overload widens to
 * double and follows the same path. One shared StringBuilder is reset at the start of each branch.
 */
using System.Text;
using UnityEngine;

public class NumberShorten : Singleton<NumberShorten>
{
    StringBuilder stringBuilder = new StringBuilder();
    /// <summary>
    /// 数的简写
    /// </summary>
    public string OnNumberShorten(int number)
    { 
        double d = number;
        return OnNumberShorten(d);
    }

    public string OnNumberShorten(double number)
    {
        // Each test is strictly greater-than, so a value equal to a threshold falls to the next
        // lower branch. For example, 1000 prints as "1000" and 1500 as "1.5k".
        if ((number - Mathf.Pow(10, 24)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 24)).ToString("#0.0"));
            stringBuilder.Append("y");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 21)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 21)).ToString("#0.0"));
            stringBuilder.Append("z");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 18)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 18)).ToString("#0.0"));
            stringBuilder.Append("e");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 15)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 15)).ToString("#0.0"));
            stringBuilder.Append("p");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 12)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 12)).ToString("#0.0"));
            stringBuilder.Append("t");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 9)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 9)).ToString("#0.0"));
            stringBuilder.Append("b");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 6)) > 0)
        {
            stringBuilder.Length = 0;
            // For example, 2,500,000 exceeds 10^6 but not 10^9, so it becomes 2.5 and prints as
            // "2.5m".
            stringBuilder.Append((number / Mathf.Pow(10, 6)).ToString("#0.0"));
            stringBuilder.Append("m");
            return stringBuilder.ToString();
        }
        else if ((number - Mathf.Pow(10, 3)) > 0)
        {
            stringBuilder.Length = 0;
            stringBuilder.Append((number / Mathf.Pow(10, 3)).ToString("#0.0"));
            stringBuilder.Append("k");
            return stringBuilder.ToString();
        }
        else
        {
            // Numbers up to 1000, including zero and negatives, print as whole numbers with no
            // suffix, and fractions are rounded, so 12.6 becomes "13".
            return number.ToString("#0");
        }
    }
}
