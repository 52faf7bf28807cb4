namespace TeldaTia.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("TeldaTia.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap veltara
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("veltara", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ok48
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ok48", resourceCulture); }
        }

        internal static System.Drawing.Bitmap info48
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("info48", resourceCulture); }
        }

        internal static System.Drawing.Bitmap error48
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error48", resourceCulture); }
        }
    }
}
