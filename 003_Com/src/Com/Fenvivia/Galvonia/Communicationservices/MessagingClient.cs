/*
 * Wraps a Java messaging client so managed code can drive it, and lets Java call back into managed
 * code. Managed calls to Close, ConnectToGalvoniaHost, ConnectWithAddress and DisableMedia turn
 * their arguments into JNI values and invoke the Java method of the same name through the shared
 * _members table. Calls from Java arrive at the static n_ methods, which find the managed peer for
 * the Java object and call its virtual method, so an override in a managed subclass runs. The
 * nested abstract Listener receives onNewSession and onSessionRejected events, and ListenerInvoker
 * wraps a listener object that comes from Java. A client is given its Listener when it is
 * constructed.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Text;

namespace Com.Fenvivia.Galvonia.Communicationservices
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient']"
    [global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/MessagingClient", DoNotGenerateAcw=true)]
    public partial class MessagingClient : global::Java.Lang.Object, global::Java.IO.ICloseable {

        /// <summary>
        /// Handle of the Java class object held by _members, for code in this assembly that needs
        /// the class reference directly.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Points the base object's JNI calls at this class's member table, so every name and
        /// signature string below is looked up on this Java class.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, reports the Java class and the managed type that this
        /// wrapper is bound to, both taken from _members.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object by its handle; transfer says whether this wrapper takes
        /// over that reference or leaves it with the caller. No new Java object is created.
        /// </summary>
        protected MessagingClient (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Cached connector delegate for close. It is built on the first request and reused after
        /// that.
        /// </summary>
        static Delegate? cb_close;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on Close as the handler getter, which links Java's close
        /// to n_Close. The null check makes the delegate lazy, so it is created at most once per
        /// stored value.
        /// </summary>
        static Delegate GetCloseHandler ()
        {
            if (cb_close == null)
                cb_close = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Close);
            return cb_close;
        }

        /// <summary>
        /// Entry point when Java calls close. It looks up the managed peer for the Java object
        /// without taking ownership of the handle, then calls the virtual Close, so a managed
        /// override runs instead of the base forwarding.
        /// </summary>
        static void n_Close (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.Close ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached connector delegate for connectToGalvoniaHost, filled in the same lazy way as
        /// cb_close.
        /// </summary>
        static Delegate? cb_connectToGalvoniaHost_Landroid_content_Context_;
#pragma warning disable 0169
        static Delegate GetConnectToGalvoniaHost_Landroid_content_Context_Handler ()
        {
            if (cb_connectToGalvoniaHost_Landroid_content_Context_ == null)
                cb_connectToGalvoniaHost_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ConnectToGalvoniaHost_Landroid_content_Context_);
            return cb_connectToGalvoniaHost_Landroid_content_Context_;
        }

        /// <summary>
        /// Java passes the Context as a raw handle. It is wrapped without taking ownership, because
        /// Java still holds that reference, and p0 may be null.
        /// </summary>
        static void n_ConnectToGalvoniaHost_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::Android.Content.Context? p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ConnectToGalvoniaHost (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached connector delegate for connectWithAddress, created on first use.
        /// </summary>
        static Delegate? cb_connectWithAddress_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetConnectWithAddress_Ljava_lang_String_IHandler ()
        {
            if (cb_connectWithAddress_Ljava_lang_String_I == null)
                cb_connectWithAddress_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_ConnectWithAddress_Ljava_lang_String_I);
            return cb_connectWithAddress_Ljava_lang_String_I;
        }

        /// <summary>
        /// The address arrives as a Java string handle and is copied into a managed string. The int
        /// passes through unchanged.
        /// </summary>
        static void n_ConnectWithAddress_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ConnectWithAddress (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached connector delegate for disableMedia, created on first use.
        /// </summary>
        static Delegate? cb_disableMedia_Ljava_util_Set_;
#pragma warning disable 0169
        static Delegate GetDisableMedia_Ljava_util_Set_Handler ()
        {
            if (cb_disableMedia_Ljava_util_Set_ == null)
                cb_disableMedia_Ljava_util_Set_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_DisableMedia_Ljava_util_Set_);
            return cb_disableMedia_Ljava_util_Set_;
        }

        /// <summary>
        /// The incoming Java Set is wrapped as a JavaSet of CommSession.ConnectionState values,
        /// again without taking ownership of the handle, and is then handed to the managed
        /// DisableMedia.
        /// </summary>
        static void n_DisableMedia_Ljava_util_Set_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mediaToDisable)
        {
            global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::System.Collections.Generic.ICollection<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState>? p0 = global::Android.Runtime.JavaSet<Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState>.FromJniHandle (native_mediaToDisable, JniHandleOwnership.DoNotTransfer);
            __this.DisableMedia (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient']/constructor[@name='MessagingClient' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.fenvivia.galvonia.communicationservices.MessagingClient.Listener']]"
        [Register (".ctor", "(Ljava/lang/String;Lcom/fenvivia/galvonia/communicationservices/MessagingClient$Listener;)V", "")]
        public unsafe MessagingClient (string? localId, global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient.Listener? listener) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means the Java object already exists and this managed peer is
            // being attached to it. Going on would create a second Java object for the same
            // wrapper.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;

            // The id is copied into a new Java string local reference. The finally block must
            // delete it whether or not construction succeeds.
            IntPtr native_localId = JNIEnv.NewString (localId);
            try {
                // Arguments go on the stack in the order of the Java constructor signature,
                // localId first and listener second. A null listener is passed as a zero handle,
                // which Java sees as null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_localId);
                __args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                // The Java object is created in two calls that use the same signature string.
                // SetHandle between them takes over the returned local reference as this wrapper's
                // handle, so the wrapper is tied to the Java object before FinishCreateInstance
                // runs.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Lcom/fenvivia/galvonia/communicationservices/MessagingClient$Listener;)V", this.GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Lcom/fenvivia/galvonia/communicationservices/MessagingClient$Listener;)V", this, __args);
            } finally {
                // Only the temporary string reference is released here. Deleting a local reference
                // does not affect a string that the Java side stored.
                JNIEnv.DeleteLocalRef (native_localId);
                // Keeps the managed listener reachable until the Java calls have returned. Without
                // this it could be collected while its handle is still in use.
                GC.KeepAlive (listener);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient']/method[@name='close' and count(parameter)=0]"
        [Register ("close", "()V", "GetCloseHandler")]
        public virtual unsafe void Close ()
        {
            // Close has no arguments, so null is passed instead of an argument array. The member
            // string joins the Java method name and its signature.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("close.()V", this, null);
        }

        /// <summary>
        /// A null Context becomes a zero handle. KeepAlive in finally keeps the Context wrapper
        /// alive until the Java call returns, so its handle stays valid during the call.
        /// </summary>
        [Register ("connectToGalvoniaHost", "(Landroid/content/Context;)V", "GetConnectToGalvoniaHost_Landroid_content_Context_Handler")]
        public virtual unsafe void ConnectToGalvoniaHost (Android.Content.Context? p0)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("connectToGalvoniaHost.(Landroid/content/Context;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
            }
        }

        [Register ("connectWithAddress", "(Ljava/lang/String;I)V", "GetConnectWithAddress_Ljava_lang_String_IHandler")]
        public virtual unsafe void ConnectWithAddress (string? p0, int p1) {
            // A new Java string local reference is made for the address and deleted in finally,
            // even if the Java method throws. The int needs no cleanup.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("connectWithAddress.(Ljava/lang/String;I)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        [Register ("disableMedia", "(Ljava/util/Set;)V", "GetDisableMedia_Ljava_util_Set_Handler")]
        public virtual unsafe void DisableMedia (global::System.Collections.Generic.ICollection<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState>? mediaToDisable)
        {
            // The managed collection becomes a local reference to a Java Set, matching
            // java.util.Set in the signature. That reference is deleted after the call, while
            // KeepAlive holds the original collection until then.
            IntPtr native_mediaToDisable = global::Android.Runtime.JavaSet<Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState>.ToLocalJniHandle (mediaToDisable);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_mediaToDisable);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("disableMedia.(Ljava/util/Set;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_mediaToDisable);
                GC.KeepAlive (mediaToDisable);
            }
        }

        /// <summary>
        /// Shared by every instance. All the handle and invoke calls above look up this JNI class
        /// name and managed type, so it must name the same Java class as the Register attribute on
        /// the type.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/MessagingClient", typeof (MessagingClient));

        [global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/MessagingClient$Listener", DoNotGenerateAcw=true)]
        public abstract partial class Listener : global::Java.Lang.Object {

            /// <summary>
            /// Class handle of the nested Java Listener, kept separate from the client's because
            /// each has its own _members.
            /// </summary>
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
            /// Wraps a Java listener object by its handle. ListenerInvoker passes its handle and
            /// ownership through this constructor.
            /// </summary>
            protected Listener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

            /// <summary>
            /// Cached connector delegate for onNewSession, filled on first use like the client's
            /// handlers.
            /// </summary>
            static Delegate? cb_onNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_;
#pragma warning disable 0169
            static Delegate GetOnNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_Handler ()
            {
                if (cb_onNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_ == null)
                    cb_onNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_);
                return cb_onNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_;
            }

            /// <summary>
            /// Java's onNewSession lands here. The CommSession handle is wrapped without ownership
            /// and passed to the managed OnNewSession. Because that method is abstract, the peer
            /// must be a subclass or a ListenerInvoker.
            /// </summary>
            static void n_OnNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient.Listener __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient.Listener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                global::Com.Fenvivia.Galvonia.Communicationservices.CommSession? p0 = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnNewSession (p0);
            }
#pragma warning restore 0169

            /// <summary>
            /// Cached connector delegate for onSessionRejected, created on first request.
            /// </summary>
            static Delegate? cb_onSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_;
#pragma warning disable 0169
            static Delegate GetOnSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_Handler ()
            {
                if (cb_onSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_ == null)
                    cb_onSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_);
                return cb_onSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_;
            }

            /// <summary>
            /// Both arguments are converted, the remote id into a managed string and the exception
            /// handle into a SessionRejectedException wrapper. Either may be null.
            /// </summary>
            static void n_OnSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_remoteId, IntPtr native_exception)
            {
                global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient.Listener __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.MessagingClient.Listener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                string? p0 = Android.Runtime.JNIEnv.GetString (native_remoteId, JniHandleOwnership.DoNotTransfer);
                global::Com.Fenvivia.Galvonia.Communicationservices.SessionRejectedException? p1 = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.SessionRejectedException> (native_exception, JniHandleOwnership.DoNotTransfer);
                __this.OnSessionRejected (p0, p1);
            }
#pragma warning restore 0169

            // Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient.Listener']/constructor[@name='Listener' and count(parameter)=0]"
            [Register (".ctor", "()V", "")]
            public unsafe Listener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // Skips creation when a Java object already exists for this peer, as the client
                // constructor does.
                if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                    return;

                // The no-argument Java constructor needs no argument array, so null goes to both
                // creation calls.
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient.Listener']/method[@name='onNewSession' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.CommSession']]"
            [Register ("onNewSession", "(Lcom/fenvivia/galvonia/communicationservices/CommSession;)V", "GetOnNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_Handler")]
            public abstract void OnNewSession (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession? p0);

            // Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient.Listener']/method[@name='onSessionRejected' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.fenvivia.galvonia.communicationservices.SessionRejectedException']]"
            [Register ("onSessionRejected", "(Ljava/lang/String;Lcom/fenvivia/galvonia/communicationservices/SessionRejectedException;)V", "GetOnSessionRejected_Ljava_lang_String_Lcom_fenvivia_galvonia_communicationservices_SessionRejectedException_Handler")]
            public virtual unsafe void OnSessionRejected (string? remoteId, global::Com.Fenvivia.Galvonia.Communicationservices.SessionRejectedException? exception)
            {
                // The base behaviour forwards to Java's onSessionRejected. The remote id becomes a
                // temporary Java string that is deleted in finally.
                IntPtr native_remoteId = JNIEnv.NewString (remoteId);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                    __args [0] = new JniArgumentValue (native_remoteId);
                    // The exception is passed by its Throwable handle, or as zero when it is null.
                    // KeepAlive holds its wrapper until the call returns.
                    __args [1] = new JniArgumentValue ((exception == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) exception).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod ("onSessionRejected.(Ljava/lang/String;Lcom/fenvivia/galvonia/communicationservices/SessionRejectedException;)V", this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_remoteId);
                    GC.KeepAlive (exception);
                }
            }

            /// <summary>
            /// Member table for the nested Java class, whose JNI name joins the outer and inner
            /// class names with a dollar sign.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/MessagingClient$Listener", typeof (Listener));
        }

        // Metadata.xml XPath class reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient.Listener']"
        [global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/MessagingClient$Listener", DoNotGenerateAcw=true)]
        internal class ListenerInvoker : Listener {

            /// <summary>
            /// Only wraps the given handle. No Java object is created.
            /// </summary>
            public ListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
            {
            }

            /// <summary>
            /// A second table for the same Java class, bound to ListenerInvoker so that its calls
            /// resolve against this managed type.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/MessagingClient$Listener", typeof (ListenerInvoker));

            public override global::Java.Interop.JniPeerMembers JniPeerMembers {
                get { return _members; }
            }

            protected override global::System.Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='MessagingClient.Listener']/method[@name='onNewSession' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.CommSession']]"
            [Register ("onNewSession", "(Lcom/fenvivia/galvonia/communicationservices/CommSession;)V", "GetOnNewSession_Lcom_fenvivia_galvonia_communicationservices_CommSession_Handler")]
            public override unsafe void OnNewSession (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession? p0)
            {
                // Listener leaves OnNewSession abstract, so the invoker supplies it by calling the
                // Java method through InvokeAbstractVoidMethod. OnSessionRejected is inherited
                // from Listener, which already forwards to Java.
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                    _members.InstanceMethods.InvokeAbstractVoidMethod ("onNewSession.(Lcom/fenvivia/galvonia/communicationservices/CommSession;)V", this, __args);
                } finally {
                    GC.KeepAlive (p0);
                }
            }

        }
    }
}
