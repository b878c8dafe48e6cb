/*
 * Lists the ways a bundle can be emitted: plain, minified, combined, or both.
 */
using System.Web.Hosting;
using System.Web.Mvc;

namespace ServiceStack.Html
{
    public enum BundleOptions
    {
        Normal,
        Minified,
        Combined,
        MinifiedAndCombined,
    }
}
