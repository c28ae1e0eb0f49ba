namespace FC_OfficeHelper_AddIn.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource1 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource1() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FC_OfficeHelper_AddIn.Properties.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        private static global::System.Drawing.Bitmap Bitmap(string name) {
            return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject(name, resourceCulture)));
        }
        
        internal static global::System.Drawing.Bitmap audio { get { return Bitmap("audio"); } }
        internal static global::System.Drawing.Bitmap cbxls { get { return Bitmap("cbxls"); } }
        internal static global::System.Drawing.Bitmap check16 { get { return Bitmap("check16"); } }
        internal static global::System.Drawing.Bitmap copylink16 { get { return Bitmap("copylink16"); } }
        internal static global::System.Drawing.Bitmap csv { get { return Bitmap("csv"); } }
        internal static global::System.Drawing.Bitmap doc { get { return Bitmap("doc"); } }
        internal static global::System.Drawing.Bitmap download16 { get { return Bitmap("download16"); } }
        internal static global::System.Drawing.Bitmap file { get { return Bitmap("file"); } }
        internal static global::System.Drawing.Bitmap folder { get { return Bitmap("folder"); } }
        internal static global::System.Drawing.Bitmap locked16 { get { return Bitmap("locked16"); } }
        internal static global::System.Drawing.Bitmap pdf { get { return Bitmap("pdf"); } }
        internal static global::System.Drawing.Bitmap pic { get { return Bitmap("pic"); } }
        internal static global::System.Drawing.Bitmap ppt { get { return Bitmap("ppt"); } }
        internal static global::System.Drawing.Bitmap rightarrow16 { get { return Bitmap("rightarrow16"); } }
        internal static global::System.Drawing.Bitmap share16 { get { return Bitmap("share16"); } }
        internal static global::System.Drawing.Bitmap sharepublic16 { get { return Bitmap("sharepublic16"); } }
        internal static global::System.Drawing.Bitmap trash16 { get { return Bitmap("trash16"); } }
        internal static global::System.Drawing.Bitmap unlocked16 { get { return Bitmap("unlocked16"); } }
        internal static global::System.Drawing.Bitmap user32 { get { return Bitmap("user32"); } }
        internal static global::System.Drawing.Bitmap video { get { return Bitmap("video"); } }
        internal static global::System.Drawing.Bitmap vsOpenFolder16 { get { return Bitmap("vsOpenFolder16"); } }
        internal static global::System.Drawing.Bitmap vsSave { get { return Bitmap("vsSave"); } }
        internal static global::System.Drawing.Bitmap vsSaveAs { get { return Bitmap("vsSaveAs"); } }
        internal static global::System.Drawing.Bitmap vsSettings { get { return Bitmap("vsSettings"); } }
        internal static global::System.Drawing.Bitmap zip { get { return Bitmap("zip"); } }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static global::System.Drawing.Icon talterex {
            get {
                object obj = ResourceManager.GetObject("talterex", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
    }
}
