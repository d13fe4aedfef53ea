/*
 * Wraps a Java exception that carries a rejection reason. It is the type handed to
 * Listener.OnSessionRejected. The message constructor creates the Java exception, Reason asks
 * Java's getReason for an enum value, and n_GetReason lets Java read Reason from a managed
 * subclass. Every call resolves through the shared _members table.
 */
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;

namespace Com.Fenvivia.Galvonia.Communicationservices
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='SessionRejectedException']"
    [global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/SessionRejectedException", DoNotGenerateAcw=true)]
    public partial class SessionRejectedException : global::Java.Lang.Exception {

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java exception by its handle, for example one that arrives in the
        /// rejection callback, without creating a new one.
        /// </summary>
        protected SessionRejectedException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='SessionRejectedException']/constructor[@name='SessionRejectedException' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register (".ctor", "(Ljava/lang/String;)V", "")]
        public unsafe SessionRejectedException (string? message) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Handle is read through Throwable, the exception base type. A non-zero value means
            // the Java object already exists, so nothing more is created.
            if (((global::Java.Lang.Throwable) this).Handle != IntPtr.Zero)
                return;

            // The message becomes a temporary Java string local reference, which is deleted in
            // finally after the constructor calls.
            IntPtr native_message = JNIEnv.NewString (message);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_message);
                var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;)V", this.GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_message);
            }
        }

        /// <summary>
        /// Cached connector delegate for getReason, created on the first request.
        /// </summary>
        static Delegate? cb_getReason;
#pragma warning disable 0169
        static Delegate GetGetReasonHandler ()
        {
            if (cb_getReason == null)
                cb_getReason = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetReason);
            return cb_getReason;
        }

        /// <summary>
        /// When Java asks a managed subclass for its reason, the managed Reason is turned into a
        /// new local JNI reference, and that reference is returned to Java as the result.
        /// </summary>
        static IntPtr n_GetReason (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Fenvivia.Galvonia.Communicationservices.SessionRejectedException __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.SessionRejectedException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle (__this.Reason);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='SessionRejectedException']/method[@name='getReason' and count(parameter)=0]"
        public virtual unsafe global::Java.Lang.Enum Reason {
            [Register ("getReason", "()Ljava/lang/Enum;", "GetGetReasonHandler")]
            get {
                // Java returns a new local reference to the enum, and TransferLocalRef makes the
                // wrapper responsible for releasing it. The value is typed only as java.lang.Enum,
                // so a caller must cast it to use a concrete enum type.
                global::Java.Lang.Enum __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Enum>(_members.InstanceMethods.InvokeVirtualObjectMethod ("getReason.()Ljava/lang/Enum;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
                return __ret;
            }
        }

        /// <summary>
        /// Member table keyed by the Java class name. Every handle lookup and invoke call in this
        /// class resolves through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/SessionRejectedException", typeof (SessionRejectedException));
    }
}
