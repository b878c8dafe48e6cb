using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Optimization;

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
