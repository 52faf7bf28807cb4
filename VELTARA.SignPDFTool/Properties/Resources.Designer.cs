namespace VELTARA.SignPDFTool.Properties
{
    using System;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, images, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("VELTARA.SignPDFTool.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap alert2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("alert2", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ok16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ok16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap loading2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("loading2", resourceCulture); }
        }

        internal static System.Drawing.Bitmap sigbg
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("sigbg", resourceCulture); }
        }

        internal static System.Drawing.Bitmap banner
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("banner", resourceCulture); }
        }

        internal static System.Drawing.Bitmap veltara
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("veltara", resourceCulture); }
        }

        internal static string MsgCheck
        {
            get { return ResourceManager.GetString("MsgCheck", resourceCulture); }
        }

        internal static string MsgErr
        {
            get { return ResourceManager.GetString("MsgErr", resourceCulture); }
        }

        internal static string MsgNotPDFIn
        {
            get { return ResourceManager.GetString("MsgNotPDFIn", resourceCulture); }
        }

        internal static string MsgStart
        {
            get { return ResourceManager.GetString("MsgStart", resourceCulture); }
        }

        internal static string MsgSignning
        {
            get { return ResourceManager.GetString("MsgSignning", resourceCulture); }
        }

        internal static string MsgErrFile
        {
            get { return ResourceManager.GetString("MsgErrFile", resourceCulture); }
        }

        internal static string FormatFileNameW
        {
            get { return ResourceManager.GetString("FormatFileNameW", resourceCulture); }
        }

        internal static string FormatSignReason
        {
            get { return ResourceManager.GetString("FormatSignReason", resourceCulture); }
        }
    }
}
