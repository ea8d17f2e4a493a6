/*
 * Builds one ResourceManager over this assembly on first request and keeps it, alongside a
 * settable culture for lookups; only these two static members are exposed.
 */
using System.Reflection;

namespace Selsatia.BaseSystem
{
	using global::System.Globalization;
	using global::System.Resources;

	/// <summary>
	/// Strongly typed access to the embedded resource table named "Selsatia.BaseSystem.Resource" in
	/// this assembly.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resource
	{
        /// <summary>
        /// Internal constructor; both members are static.
        /// </summary>
        internal Resource() { }

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Built on first access and stored for later calls.
				if ((resourceMan == null))
				{
					// Names the embedded table by its full manifest name and looks it up in the
					// assembly that declares this class.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selsatia.BaseSystem.Resource", typeof(Resource).Assembly);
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
				// Null until assigned; a null culture passed to ResourceManager lookups means the
				// current UI culture is used.
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
	}
}
