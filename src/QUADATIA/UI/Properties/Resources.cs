/*
 * Gives the UI typed, static access to embedded bitmaps and localized strings. Each property gets
 * the shared ResourceManager, which is created on first use. It then passes T7G3EJEXGC's result
 * for a fixed number as the resource name to GetResourceObject or GetResourceString, along with
 * resourceCulture, and casts the result to Bitmap or string. Culture is shared static state, so
 * setting it changes every later lookup by every property. This class keeps only the manager
 * itself, not the returned values, so each property read performs a new lookup.
 */
namespace QUADATIA.UI.Properties
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.ComponentModel;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [DebuggerNonUserCode]
    internal partial class Resources
    {
        /// <summary>
        /// Starts null and is filled by the ResourceManager getter on first access; after that
        /// every lookup in this class goes through this one instance.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Null until something assigns Culture; with null, ResourceManager.GetObject and GetString
        /// resolve against the calling thread's current UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Both parameters are typed object, so == compares references and never calls a type's
        /// overloaded equality; the getter below relies on this for its null test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreSame(object c, object e)
        {
            return (c == e);
        }

        /// <summary>
        /// Returns the runtime Type for a handle; the ResourceManager getter uses it to reach the
        /// assembly that holds the embedded resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle c)
        {
            return Type.GetTypeFromHandle(c);
        }

        /// <summary>
        /// Goes through the ResourceManager property rather than the field, so the manager is
        /// created if this is the first lookup. The result is typed object, and GetResourceObject
        /// and GetResourceString cast it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceManager()
        {
            return Resources.ResourceManager;
        }

        /// <summary>
        /// Casts each argument to the type ResourceManager.GetObject expects. A resource name that
        /// is not a string, or a culture that is not a CultureInfo, throws InvalidCastException
        /// here. A name with no entry yields null, which the bitmap properties pass on unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceObject(object c, object e, object g)
        {
            return ((ResourceManager)c).GetObject((string)e, (CultureInfo)g);
        }

        /// <summary>
        /// Same shape as GetResourceObject, but calls GetString. A missing name yields null, and an
        /// entry that exists but is not a string throws InvalidOperationException from
        /// ResourceManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceString(object c, object e, object g)
        {
            return ((ResourceManager)c).GetString((string)e, (CultureInfo)g);
        }

        /// <summary>
        /// Lazily creates the manager the first time it is read and returns the cached instance
        /// afterwards, so all properties share one manager and its loaded resource sets.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The test is true only while the field still holds no manager, so construction
                // happens at most once per successful assignment.
                if (AreSame(resourceMan, null))
                {
                    // The base name must match the embedded .resources name in the assembly that
                    // defines this class. If it does not match, creating the manager still
                    // succeeds, and the failure surfaces as MissingManifestResourceException on
                    // the first GetObject or GetString.
                    ResourceManager c = new ResourceManager("QUADATIA.UI.Properties.Resources", GetTypeFromHandle(typeof(Resources).TypeHandle).Assembly);
                    resourceMan = c;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the culture for every property in this class at once; assigning null restores
        /// lookup by the current UI culture.
        /// </summary>
        internal static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Every resource property is static and does not need an instance. The constructor runs
        /// InitializeRuntime before handing the new object to C3vAIZj25bSW81PGhox, so that call
        /// always sees the runtime step already done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Resources()
        {
            InitializeRuntime();
            C3vAIZj25bSW81PGhox(this);
        }

        /// <summary>
        /// Every Bitmap property follows this pattern: the shared manager, a resource name from
        /// T7G3EJEXGC for a fixed number, and the current resourceCulture, with the object cast to
        /// Bitmap.
        /// </summary>
        internal static Bitmap ColorWheel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The number passed to T7G3EJEXGC differs for each property, and only its result
                // reaches ResourceManager as the entry name. A property that reuses another's
                // number therefore returns the same entry.
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x812), resourceCulture);
            }
        }

        internal static Bitmap ColorWheel_Big
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x82A), resourceCulture);
            }
        }

        internal static Bitmap down
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // resourceCulture is read at the moment of each call, so a later assignment to
                // Culture changes what this and every other property returns from then on.
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x84A), resourceCulture);
            }
        }

        internal static Bitmap left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x856), resourceCulture);
            }
        }

        internal static Bitmap Move16
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x862), resourceCulture);
            }
        }

        internal static Bitmap Move16Gray
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x872), resourceCulture);
            }
        }

        /// <summary>
        /// Every string property follows the Bitmap pattern, but calls GetResourceString and casts
        /// to string; a missing entry reaches the caller as null rather than as an exception.
        /// </summary>
        internal static string Msg_PPCBatterystatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This argument is written in decimal while its neighbours use hexadecimal; only
                // the integer value reaches T7G3EJEXGC.
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(2186), resourceCulture);
            }
        }

        internal static string Msg_ReceiverBatterystatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x8B6), resourceCulture);
            }
        }

        internal static Bitmap right
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x8EC), resourceCulture);
            }
        }

        /// <summary>
        /// The battery texts from here on are looked up independently on each read. A caller that
        /// shows several of them under one culture should keep Culture unchanged between the reads.
        /// </summary>
        internal static string Txt_Battery_Charging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x8FA), resourceCulture);
            }
        }

        internal static string Txt_Battery_Critical
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x926), resourceCulture);
            }
        }

        internal static string Txt_Battery_High
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x952), resourceCulture);
            }
        }

        internal static string Txt_Battery_Low
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x976), resourceCulture);
            }
        }

        internal static string Txt_Battery_None
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x998), resourceCulture);
            }
        }

        internal static string Txt_Battery_Unknown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x9BC), resourceCulture);
            }
        }

        /// <summary>
        /// The histogram texts follow the same pattern; each read goes through the shared manager
        /// with no extra caching here.
        /// </summary>
        internal static string TXT_HISTOGRAM_E
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0x9E6), resourceCulture);
            }
        }

        internal static string TXT_HISTOGRAM_H
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xA08), resourceCulture);
            }
        }

        internal static string TXT_HISTOGRAM_N
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xA2A), resourceCulture);
            }
        }

        internal static string TXT_HISTOGRAM_X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xA4C), resourceCulture);
            }
        }

        internal static string TXT_HISTOGRAM_Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xA6E), resourceCulture);
            }
        }

        internal static string TXT_HISTOGRAM_Z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xA90), resourceCulture);
            }
        }

        internal static string TXT_LESS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xAB2), resourceCulture);
            }
        }

        internal static string TXT_PLANE
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xAC6), resourceCulture);
            }
        }

        /// <summary>
        /// The solution texts follow the same string pattern, each with its own distinct number for
        /// T7G3EJEXGC.
        /// </summary>
        internal static string Txt_Solution_exp_Fix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xADC), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_Float
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xB08), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_Int
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xB38), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_None
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xB64), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_PPPF
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xB92), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_PPPI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xBC0), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_RTD
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xBEE), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_Single
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xC1A), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_Unkown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xC4C), resourceCulture);
            }
        }

        internal static string Txt_Solution_exp_WAAS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetResourceString(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xC7E), resourceCulture);
            }
        }

        /// <summary>
        /// The last Bitmap property; like the others, it returns null if the named entry is absent
        /// and throws if the entry is not a Bitmap.
        /// </summary>
        internal static Bitmap up
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (Bitmap)GetResourceObject(GetResourceManager(), QYCtskYYTMUnv6kFkx.zknZTFfbrmMUcYYSbg.T7G3EJEXGC(0xCAC), resourceCulture);
            }
        }

        /// <summary>
        /// Delegates entirely to OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX; the constructor calls it before
        /// anything else.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
        }

        /// <summary>
        /// Always returns true, whatever the state of this class.
        /// </summary>
        internal static bool ReturnTrue()
        {
            return true;
        }

        /// <summary>
        /// Always returns false, whatever the state of this class.
        /// </summary>
        internal static bool ReturnFalse()
        {
            return false;
        }
    }
}
