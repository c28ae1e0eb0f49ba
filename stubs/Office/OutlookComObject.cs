// Stand-in for the Outlook interop assembly: the base of its objects, which Mono takes for COM objects, so an add-in may release them with Marshal.ReleaseComObject as it does Outlook's.
using System;
using System.Runtime.InteropServices;

namespace OfficeStandIn
{
    /// <summary>
    /// The imported class the Outlook objects derive from. Mono creates an instance of such a
    /// class behind a proxy with a COM identity (the IUnknown that OutlookObject hands it) and
    /// runs the managed members on the instance behind the proxy.
    /// </summary>
    [ComImport, Guid("3B0B5C6E-8F54-4F2B-9A0E-6C1D7F5A2E41")]
    public class ComRoot
    {
    }

    public abstract class OutlookObject : ComRoot
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int QueryInterfaceCall(IntPtr self, ref Guid iid, out IntPtr result);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int CountCall(IntPtr self);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ConstructorCall(IntPtr self);

        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private static readonly QueryInterfaceCall s_queryInterface = QueryInterface;
        private static readonly CountCall s_addRef = self => Count(self, 1);
        private static readonly CountCall s_release = self => Count(self, -1);
        private static readonly ConstructorCall s_rootConstructor = self => { };
        private static readonly IntPtr s_vtable;

        [ThreadStatic]
        private static IntPtr s_created;

        private readonly IntPtr m_unknown;

        [DllImport("__Internal")]
        private static extern void mono_add_internal_call(string name, IntPtr method);

        static OutlookObject()
        {
            // The IUnknown of every object: QueryInterface answers IUnknown only, and the
            // reference count lives beside the table pointer.
            s_vtable = Marshal.AllocHGlobal(3 * IntPtr.Size);
            Marshal.WriteIntPtr(s_vtable, 0, Marshal.GetFunctionPointerForDelegate(s_queryInterface));
            Marshal.WriteIntPtr(s_vtable, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(s_addRef));
            Marshal.WriteIntPtr(s_vtable, 2 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(s_release));
            // The imported class has no constructor body; Mono looks one up as an internal call.
            if (Type.GetType("Mono.Runtime") != null)
                mono_add_internal_call("OfficeStandIn.ComRoot::.ctor", Marshal.GetFunctionPointerForDelegate(s_rootConstructor));
        }

        protected OutlookObject()
        {
            m_unknown = s_created;
        }

        /// <summary>
        /// Called from the static constructor of each class that is created: Mono asks the
        /// callback for the COM identity of every new instance.
        /// </summary>
        protected static void RegisterCreation()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(CreateUnknown);
        }

        private static IntPtr CreateUnknown(IntPtr outer)
        {
            // Never freed: Mono finds a proxy by its IUnknown, so an address is not reused.
            IntPtr unknown = Marshal.AllocHGlobal(2 * IntPtr.Size);
            Marshal.WriteIntPtr(unknown, 0, s_vtable);
            Marshal.WriteInt32(unknown, IntPtr.Size, 1);
            s_created = unknown;
            return unknown;
        }

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr result)
        {
            if (iid == IID_IUnknown)
            {
                result = self;
                Count(self, 1);
                return 0;
            }
            result = IntPtr.Zero;
            return unchecked((int)0x80004002);
        }

        private static int Count(IntPtr self, int change)
        {
            int count = Marshal.ReadInt32(self, IntPtr.Size) + change;
            Marshal.WriteInt32(self, IntPtr.Size, count);
            return count;
        }

        /// <summary>The proxy the callers hold; each call counts one more reference on it.</summary>
        internal object Outer()
        {
            return Marshal.GetObjectForIUnknown(m_unknown);
        }

        /// <summary>
        /// The object as Outlook hands it to a caller: a reference the caller may release.
        /// Inside a member, this is the instance behind the proxy, so a member hands out
        /// Share(this) and never this.
        /// </summary>
        public static T Share<T>(T obj) where T : OutlookObject
        {
            return obj == null ? null : (T)obj.Outer();
        }
    }
}
