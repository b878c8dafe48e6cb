/*
 * Helpers that turn page ids into cache keys and map passwords to stored values, plus string
 * extensions that treat null and "" the same.
 */
using System;

namespace solnovex.Utils
{
    public static class PagesUtils
    {
        public const String CACHED_PAGED_VALIDATION_STRING = "CachedPageValidation";

        public static String CachedPageValidationKeyOf(int? pageId)
        {
            // Appends the id to the prefix: id 42 gives "CachedPageValidation42", and a null id
            // gives the bare prefix.
            return CACHED_PAGED_VALIDATION_STRING + pageId;
        }

        public static int? PageHasPassWordValueOf(string password)
        {
            // Gives 0 for null or "" and 1 otherwise; a whitespace-only password counts as set.
            return password.isEmpty() ? 0 : 1;
        }
        
        public static string DbPagePasswordOf(string password)
        {
            // Null or "" is stored as null; any other value is kept unchanged.
            if (password.isEmpty()){
                return null;
            }
            return password;
        }
    }


    public static class StringExtensionMethods
    {
        public static bool isEmpty(this String str)
        {
            // Only null and "" count as empty; " " does not.
            if (str == null || String.Empty.Equals(str))
            {
                return true;
            }
            return false;


        }

        public static String ValueOfOrElse(this String str, String b)
        {
            // ValueOfOrElse("", "x") and ValueOfOrElse(null, "x") both give "x".
            if (str.isEmpty())
            {
                return b;
            }
            return str;
        }
    }

}
