namespace LordeZo.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LordeZo.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static System.Drawing.Bitmap buttonBackground
		{
			get
			{
				object obj = ResourceManager.GetObject("buttonBackground", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap buttonMouseOver
		{
			get
			{
				object obj = ResourceManager.GetObject("buttonMouseOver", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap China
		{
			get
			{
				object obj = ResourceManager.GetObject("China", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap France
		{
			get
			{
				object obj = ResourceManager.GetObject("France", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Germany
		{
			get
			{
				object obj = ResourceManager.GetObject("Germany", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap infoIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("infoIcon", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap infoIconLighter
		{
			get
			{
				object obj = ResourceManager.GetObject("infoIconLighter", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Italy
		{
			get
			{
				object obj = ResourceManager.GetObject("Italy", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Japan
		{
			get
			{
				object obj = ResourceManager.GetObject("Japan", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Poland
		{
			get
			{
				object obj = ResourceManager.GetObject("Poland", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Portugal
		{
			get
			{
				object obj = ResourceManager.GetObject("Portugal", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Russian_Federation
		{
			get
			{
				object obj = ResourceManager.GetObject("Russian_Federation", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap South_Korea
		{
			get
			{
				object obj = ResourceManager.GetObject("South_Korea", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap Spain
		{
			get
			{
				object obj = ResourceManager.GetObject("Spain", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		internal static System.Drawing.Bitmap United_Kingdom
		{
			get
			{
				object obj = ResourceManager.GetObject("United_Kingdom", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
	}
}
