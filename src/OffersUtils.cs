/*
 * Helpers for offer logic: parsing a tier number out of a tier name, and evaluating a comparison
 * given as an operator string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

static public class OffersUtils
{
    static private Dictionary<string, int> tierNumCache = null;

    /// <summary>
    /// Takes the text after the last underscore, so "tier_12" gives 12. A failed parse yields 0,
    /// because TryParse resets its out value. -1 is returned only when an exception is thrown, for
    /// example on a null name, and that exception is reported to analytics and the log.
    /// </summary>
    static public int GetTierNum(string usedTier)
    {
        int tierNum = -1;

        try
        {
            string[] usedTierTokens = usedTier.Split('_');
            int.TryParse(usedTierTokens[usedTierTokens.Length - 1], out tierNum);
        }
        catch (Exception e)
        {
            Analytic.SendEvent(String.Format("GetTierNum{0}", e.Message));
            Logger.LogErrorFormat("FAILURE: GetTierNum error: {0}", "OFFERS_PROVIDER", e.Message);
        }

        return tierNum;
    }

    static public bool Compare<T>(string op, T left, T right) where T : IComparable<T>
    {
        switch (op)
        {
            case "<":
                return left.CompareTo(right) < 0;
            case ">":
                return left.CompareTo(right) > 0;
            case "<=":
                return left.CompareTo(right) <= 0;
            case ">=":
                return left.CompareTo(right) >= 0;
            // Both == and = use Equals rather than CompareTo, and any other operator string throws
            // ArgumentException.
            case "==":
                return left.Equals(right);
            case "=":
                return left.Equals(right);
            case "!=":
                return !left.Equals(right);
            default:
                throw new ArgumentException(string.Format("Invalid comparison operator: {0}", op));
        }
    }
}
