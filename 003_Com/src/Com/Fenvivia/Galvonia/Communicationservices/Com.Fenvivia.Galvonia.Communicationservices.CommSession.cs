/*
 * Exposes a Java communication-session class to C# through JNI. Each public virtual member packs
 * its arguments into JNI values and invokes the Java method with the matching name and signature.
 * A paired static n_ callback and a lazily cached delegate let calls made from Java reach managed
 * overrides. Each Java listener interface is mirrored twice: an Invoker class wraps a listener
 * object created in Java, and an Implementor class backs the C# events ConnectionStateEvent and
 * Message. Connection-state values are read from Java static fields on demand. CommSession
 * instances can only come from wrapping an existing Java reference, because its only constructor
 * takes a handle.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace Com.Fenvivia.Galvonia.Communicationservices {
	/// <summary>
	/// <para>* A CommSession represents an ongoing communication session. It contains methods for sending, receiving, and monitoring a communication session.  * <br />
	/// </para>
	/// </summary>
	/// <java-name>
	/// com/fenvivia/galvonia/communicationservices/CommSession
	/// </java-name>
	[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/CommSession", DoNotGenerateAcw=true)]
	public class CommSession : global::Java.Lang.Object {

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists. The
		/// transfer argument says whether the new wrapper takes over the given reference or leaves
		/// it with the caller.
		/// </summary>
		protected CommSession (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// This holds the native callback for getRemoteID once it has been created. Caching it
		/// reuses one delegate for every registration and keeps it referenced, so it is not
		/// collected while Java can still call it.
		/// </summary>
		static Delegate cb_getRemoteID;
		#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on RemoteID names this method as its connector. The runtime calls
		/// it when a managed subclass overrides the property, and it builds the delegate on first
		/// use only.
		/// </summary>
		static Delegate GetGetRemoteIDHandler ()
		{
			if (cb_getRemoteID == null)
				cb_getRemoteID = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetRemoteID);
			return cb_getRemoteID;
		}

		/// <summary>
		/// Java calls this when getRemoteID is invoked on an object whose managed type overrides
		/// RemoteID. It looks up the managed peer for the Java reference without taking ownership
		/// of it, since the reference belongs to the Java caller.
		/// </summary>
		static IntPtr n_GetRemoteID (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is turned into a new Java string and returned as a local
			// reference for Java to consume.
			return JNIEnv.NewString (__this.RemoteID);
		}
		#pragma warning restore 0169

		/// <summary>
		/// Getting this property calls Java's getRemoteID and converts the Java string it returns
		/// into a managed string.
		/// </summary>
		public virtual unsafe string RemoteID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='getRemoteID' and count(parameter)=0]"
			[Register ("getRemoteID", "()Ljava/lang/String;", "GetGetRemoteIDHandler")]
			get {
				// The id joins the Java method name and its JNI signature with a dot. The
				// peer-members cache uses it to look up and reuse the method ID.
				const string __id = "getRemoteID.()Ljava/lang/String;";
				try {
					// The call goes through the peer members rather than straight to JNI. When the
					// object is a managed subclass, a base call from an override then reaches the
					// Java implementation instead of looping back into the override.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets the conversion release the local reference that the
					// call returned, so repeated reads do not pile up local references.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_addConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_;
		#pragma warning disable 0169
		/// <summary>
		/// This is the connector named in the Register attribute of AddConnectionStateListener, and
		/// it follows the same lazy caching as the other handler getters.
		/// </summary>
		static Delegate GetAddConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_Handler ()
		{
			if (cb_addConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_ == null)
				cb_addConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_);
			return cb_addConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_;
		}

		/// <summary>
		/// When Java calls addConnectionStateListener on an overriding managed subclass, this wraps
		/// both the session and the listener without taking ownership, then forwards to the managed
		/// method.
		/// </summary>
		static void n_AddConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener listener = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.AddConnectionStateListener (listener);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='addConnectionStateListener' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.CommSession.ConnectionStateListener']]"
		[Register ("addConnectionStateListener", "(Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener;)V", "GetAddConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_Handler")]
		public virtual unsafe void AddConnectionStateListener (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener listener)
		{
			// Adds a Java-side connection-state listener. The ConnectionStateEvent add accessor
			// uses this method to register its implementor object.
			const string __id = "addConnectionStateListener.(Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is passed to Java as a null reference rather than causing a cast
				// failure. Any other listener must be a Java.Lang.Object so that it has a JNI
				// handle.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeping the listener reachable until the call returns stops its handle from
				// being released while Java is still using it.
				global::System.GC.KeepAlive (listener);
			}
		}

		static Delegate cb_getConnectionState;
		#pragma warning disable 0169
		static Delegate GetGetConnectionStateHandler ()
		{
			if (cb_getConnectionState == null)
				cb_getConnectionState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetConnectionState);
			return cb_getConnectionState;
		}

		/// <summary>
		/// Java calls this for managed overrides of GetConnectionState. ToLocalJniHandle hands Java
		/// a new local reference to the enum object that the override returns.
		/// </summary>
		static IntPtr n_GetConnectionState (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetConnectionState ());
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='getConnectionState' and count(parameter)=0]"
		[Register ("getConnectionState", "()Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;", "GetGetConnectionStateHandler")]
		public virtual unsafe global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState GetConnectionState ()
		{
			// Reads the session's current state as a wrapper around the Java enum constant.
			// Compare it with the static properties of ConnectionState, such as
			// ConnectionState.None.
			const string __id = "getConnectionState.()Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The returned local reference is handed to the wrapper, which takes ownership of
				// it.
				return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_removeConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_;
		#pragma warning disable 0169
		static Delegate GetRemoveConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_Handler ()
		{
			if (cb_removeConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_ == null)
				cb_removeConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RemoveConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_);
			return cb_removeConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_;
		}

		/// <summary>
		/// This is the callback from Java for managed overrides of removeConnectionStateListener.
		/// The listener argument is wrapped without taking ownership, just as on the add path.
		/// </summary>
		static void n_RemoveConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener listener = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RemoveConnectionStateListener (listener);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='removeConnectionStateListener' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.CommSession.ConnectionStateListener']]"
		[Register ("removeConnectionStateListener", "(Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener;)V", "GetRemoveConnectionStateListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionStateListener_Handler")]
		public virtual unsafe void RemoveConnectionStateListener (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener listener)
		{
			// Removes a listener from the Java session. The ConnectionStateEvent remove accessor
			// calls this once its implementor has no handlers left.
			const string __id = "removeConnectionStateListener.(Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A listener is matched on the Java side by its handle, so removing it only has an
				// effect with a wrapper around the same Java object that was added.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		static Delegate cb_send_arrayB;
		#pragma warning disable 0169
		static Delegate GetSend_arrayBHandler ()
		{
			if (cb_send_arrayB == null)
				cb_send_arrayB = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Send_arrayB);
			return cb_send_arrayB;
		}

		/// <summary>
		/// Java calls this for managed overrides of Send(byte[]). The Java array is copied into a
		/// managed array before the call.
		/// </summary>
		static void n_Send_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_data)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] data = (byte[]) JNIEnv.GetArray (native_data, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.Send (data);
			// After the override returns, the managed array is copied back into the Java array.
			// Any bytes the override changed are therefore visible to the Java caller.
			if (data != null)
				JNIEnv.CopyArray (data, native_data);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='send' and count(parameter)=1 and parameter[1][@type='byte[][]']]"
		[Register ("send", "([B)V", "GetSend_arrayBHandler")]
		public virtual unsafe void Send (byte[] data)
		{
			// Sends raw bytes. The managed array is copied into a new Java byte array for the
			// call.
			const string __id = "send.([B)V";
			IntPtr native_data = JNIEnv.NewArray (data);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_data);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The Java array is copied back into the caller's array, so any changes the Java
				// method makes to the buffer show up in data. The local reference is released only
				// on this non-null path.
				if (data != null) {
					JNIEnv.CopyArray (native_data, data);
					JNIEnv.DeleteLocalRef (native_data);
				}
				// Keeps the managed array reachable until the call and the copy-back are done.
				global::System.GC.KeepAlive (data);
			}
		}

		static Delegate cb_send_Lcom_fenvivia_galvonia_communicationservices_Message_;
		#pragma warning disable 0169
		static Delegate GetSend_Lcom_fenvivia_galvonia_communicationservices_Message_Handler ()
		{
			if (cb_send_Lcom_fenvivia_galvonia_communicationservices_Message_ == null)
				cb_send_Lcom_fenvivia_galvonia_communicationservices_Message_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Send_Lcom_fenvivia_galvonia_communicationservices_Message_);
			return cb_send_Lcom_fenvivia_galvonia_communicationservices_Message_;
		}

		/// <summary>
		/// Java calls this for managed overrides of Send(Message). It wraps the Message reference
		/// without taking ownership and forwards it to the managed overload.
		/// </summary>
		static void n_Send_Lcom_fenvivia_galvonia_communicationservices_Message_ (IntPtr jnienv, IntPtr native__this, IntPtr native_message)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenvivia.Galvonia.Communicationservices.Message message = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Message> (native_message, JniHandleOwnership.DoNotTransfer);
			__this.Send (message);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='send' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.Message']]"
		[Register ("send", "(Lcom/fenvivia/galvonia/communicationservices/Message;)V", "GetSend_Lcom_fenvivia_galvonia_communicationservices_Message_Handler")]
		public virtual unsafe void Send (global::Com.Fenvivia.Galvonia.Communicationservices.Message message)
		{
			// This overload passes a Message wrapper by handle, with no copying. A null message is
			// passed to Java as a null reference.
			const string __id = "send.(Lcom/fenvivia/galvonia/communicationservices/Message;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((message == null) ? IntPtr.Zero : ((global::Java.Lang.Object) message).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (message);
			}
		}

		static Delegate cb_setMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_;
		#pragma warning disable 0169
		static Delegate GetSetMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_Handler ()
		{
			if (cb_setMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_ == null)
				cb_setMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_);
			return cb_setMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_;
		}

		/// <summary>
		/// Java calls this for managed overrides of setMessageListener. A null Java listener wraps
		/// to a null managed value.
		/// </summary>
		static void n_SetMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_messageListener)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener messageListener = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener> (native_messageListener, JniHandleOwnership.DoNotTransfer);
			__this.SetMessageListener (messageListener);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/method[@name='setMessageListener' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.CommSession.MessageListener']]"
		[Register ("setMessageListener", "(Lcom/fenvivia/galvonia/communicationservices/CommSession$MessageListener;)V", "GetSetMessageListener_Lcom_fenvivia_galvonia_communicationservices_CommSession_MessageListener_Handler")]
		public virtual unsafe void SetMessageListener (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener messageListener)
		{
			// Sets the listener for incoming messages. The Message event uses this method, both to
			// install its implementor and to clear the listener with null once it has no handlers
			// left.
			const string __id = "setMessageListener.(Lcom/fenvivia/galvonia/communicationservices/CommSession$MessageListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((messageListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) messageListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (messageListener);
			}
		}

		/// <summary>
		/// Binds this wrapper to the Java class by its JNI name. It caches the class reference and
		/// the method IDs that the __id strings look up, and every instance and static call in
		/// CommSession goes through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/CommSession", typeof (CommSession));
		/// <summary>
		/// This raw handle for the Java class is available inside the assembly without going
		/// through the peer-members API.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returning the shared members object ties each instance call to this class's JNI name
			// and cached IDs.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Together with ThresholdType, this tells the runtime which Java class and managed
			// type mark the boundary between a virtual and a non-virtual call on a subclass.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// A managed subclass differs from this type, and that difference is how the runtime
			// knows to call the Java base method directly.
			get { return _members.ManagedPeerType; }
		}



		// This is a definition type.
		[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/CommSession$ConnectionState", DoNotGenerateAcw=true)]
		public sealed class ConnectionState : global::Java.Lang.Enum {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/constructor[@name='CommSession' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]/field[@name='Ethernet']"
			[Register ("Ethernet")]
			public static global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState Ethernet {
				// Each read fetches the static Java field by name and signature and wraps the
				// returned local reference. Nothing is cached on the managed side, so reads repeat
				// the JNI lookup.
				get {
					return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (_members.StaticFields.GetObjectValue ("Ethernet.Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/constructor[@name='CommSession' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]/field[@name='None']"
			[Register ("None")]
			public static global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState None {
				get {
					// Reads the None constant from the Java enum in the same way as the other
					// constants.
					return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (_members.StaticFields.GetObjectValue ("None.Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/constructor[@name='CommSession' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]/field[@name='OSR']"
			[Register ("OSR")]
			public static global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState Osr {
				get {
					// The managed name Osr maps to the Java field OSR, which is the name used in
					// the field lookup string.
					return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (_members.StaticFields.GetObjectValue ("OSR.Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/constructor[@name='CommSession' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]/field[@name='Unknown']"
			[Register ("Unknown")]
			public static global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState Unknown {
				get {
					// Reads the Unknown constant from Java in the same way as the other constants.
					return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (_members.StaticFields.GetObjectValue ("Unknown.Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession']/constructor[@name='CommSession' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]/field[@name='WiFi']"
			[Register ("WiFi")]
			public static global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState WiFi {
				get {
					// Reads the WiFi constant. As with its siblings, it compares by Java identity
					// rather than by a managed value.
					return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (_members.StaticFields.GetObjectValue ("WiFi.Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// This members object is separate from the one in CommSession because it is keyed to
			/// the nested Java enum class, which is named with a dollar sign.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/CommSession$ConnectionState", typeof (ConnectionState));
			internal new static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The constructor is internal, so values come only from the static properties,
			/// ValueOf, Values or GetConnectionState, and are never created freely.
			/// </summary>
			internal ConnectionState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession.ConnectionState']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;", "")]
			public static unsafe global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState ValueOf (string name)
			{
				// Calls the enum's static valueOf with a Java string made from name. A name that
				// does not match a constant leads to the Java method's own failure, which surfaces
				// as an exception.
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;";
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// The temporary Java string is deleted in finally, so it is released even when
					// valueOf throws.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession.ConnectionState']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;", "")]
			public static unsafe global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState[] Values ()
			{
				// Returns a new managed array built from the Java array that values() produces,
				// with each element wrapped as a ConnectionState.
				const string __id = "values.()[Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;";
				try {
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					return (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState));
				} finally {
				}
			}

		}

		/// <summary>
		/// The Register attribute points the runtime at IConnectionStateListenerInvoker. That class
		/// is used when a Java listener object has no managed peer and must be seen as this
		/// interface.
		/// </summary>
		[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener", "", "Com.Fenvivia.Galvonia.Communicationservices.CommSession/IConnectionStateListenerInvoker")]
		public interface IConnectionStateListener : global::Android.Runtime.IJavaObject, IDisposable, global::Java.Interop.IJavaPeerable
		{

			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession.ConnectionStateListener']/method[@name='onConnectionStateChanged' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.CommSession.ConnectionState']]"
			[Register ("onConnectionStateChanged", "(Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;)V", "GetOnConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_Handler:Com.Fenvivia.Galvonia.Communicationservices.CommSession/IConnectionStateListenerInvoker, OCSBinding")]
			void OnConnectionStateChanged (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState p0);

		}

		/// <summary>
		/// Wraps a Java object that implements ConnectionStateListener, so managed code can call it
		/// through the interface. Calls go directly to Java by method ID.
		/// </summary>
		[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener", DoNotGenerateAcw=true)]
		internal class IConnectionStateListenerInvoker : global::Java.Lang.Object, IConnectionStateListener {

			/// <summary>
			/// This binds to the Java interface type. Validate uses it for the instance-of check.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/CommSession$ConnectionStateListener", typeof (IConnectionStateListenerInvoker));

			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				// Unlike CommSession, this returns the runtime class of the wrapped object, which
				// is stored in class_ref, and not the interface class.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// This field holds a global reference to the wrapped object's runtime class. It is set
			/// in the constructor and released in Dispose.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// This helper returns the existing managed peer for a handle, or a new wrapper for it,
			/// typed as the listener interface.
			/// </summary>
			public static IConnectionStateListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener> (handle, transfer);
			}

			/// <summary>
			/// This runs before the base constructor, so a handle whose object does not implement
			/// the Java interface is rejected before any wrapper state exists. The exception names
			/// the object's actual Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.fenvivia.galvonia.communicationservices.CommSession.ConnectionStateListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and zeroes the field first, so a second Dispose
			/// finds zero and does not delete the reference twice. Then base cleanup runs.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// The handle is validated first. The constructor then turns the object's class from a
			/// local reference into a global one, so it stays valid outside the current JNI frame.
			/// </summary>
			public IConnectionStateListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr cls = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (cls);
				// Only the local class reference is deleted here. The global reference stays in
				// class_ref until Dispose.
				JNIEnv.DeleteLocalRef (cls);
			}


			static Delegate cb_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_;
			#pragma warning disable 0169
			static Delegate GetOnConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_Handler ()
			{
				if (cb_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_ == null)
					cb_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_);
				return cb_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_;
			}

			/// <summary>
			/// Java calls this when a managed implementation of the listener is notified. It wraps
			/// both the listener and the state without taking ownership, then dispatches through
			/// the interface.
			/// </summary>
			static void n_OnConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState p0 = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnConnectionStateChanged (p0);
			}
			#pragma warning restore 0169

			/// <summary>
			/// The method ID is cached per instance and looked up on the first call to
			/// OnConnectionStateChanged only.
			/// </summary>
			IntPtr id_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_;
			public unsafe void OnConnectionStateChanged (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState p0)
			{
				// The lookup uses the object's runtime class, which is held in class_ref. That
				// class is needed to resolve the method ID.
				if (id_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_ == IntPtr.Zero)
					id_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_ = JNIEnv.GetMethodID (class_ref, "onConnectionStateChanged", "(Lcom/fenvivia/galvonia/communicationservices/CommSession$ConnectionState;)V");
				JValue* __args = stackalloc JValue [1];
				// A null state is passed to the Java listener as a null reference.
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JNIEnv.CallVoidMethod  (Handle, id_onConnectionStateChanged_Lcom_fenvivia_galvonia_communicationservices_CommSession_ConnectionState_, __args);
			}

		}

		/// <summary>
		/// This carries the state passed to the listener callback to handlers of
		/// ConnectionStateEvent. P0 keeps the callback's parameter name.
		/// </summary>
		public class ConnectionStateEventArgs : global::System.EventArgs {

			public ConnectionStateEventArgs (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState p0)
			{
				this.p0 = p0;
			}

			global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState p0;
			public global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// This Java-visible class, under the mono package name, relays onConnectionStateChanged
		/// from the Java session to the managed Handler delegate. One instance serves every
		/// subscriber of one session's event.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/fenvivia/galvonia/communicationservices/CommSession_ConnectionStateListenerImplementor")]
		internal sealed class IConnectionStateListenerImplementor : global::Java.Lang.Object, IConnectionStateListener {

			/// <summary>
			/// The sender is the CommSession that created this implementor. It is passed as the
			/// sender argument to every handler.
			/// </summary>
			object sender;

			/// <summary>
			/// StartCreateInstance and FinishCreateInstance construct the Java side with its
			/// no-argument constructor. The new local reference is handed to the base wrapper, and
			/// the managed peer is then tied to it.
			/// </summary>
			public IConnectionStateListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/fenvivia/galvonia/communicationservices/CommSession_ConnectionStateListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// This is a multicast delegate. The event accessors combine subscribers into it and
			/// remove them from it.
			/// </summary>
			public global::System.EventHandler<CommSession.ConnectionStateEventArgs> Handler;

			public void OnConnectionStateChanged (global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.ConnectionState p0)
			{
				// Copying the delegate first means a handler removed after the null check cannot
				// cause a null dereference.
				var __h = Handler;
				if (__h != null)
					__h (sender, new ConnectionStateEventArgs (p0));
			}

			/// <summary>
			/// The remove path uses this to decide when the last handler is gone and the Java
			/// listener should be unregistered.
			/// </summary>
			internal static bool __IsEmpty (IConnectionStateListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// This holds the current implementor weakly, so the session does not keep it alive by
		/// itself. Add reuses a live implementor, and a new one is created if it has been collected
		/// or cleared.
		/// </summary>
		WeakReference weak_implementor_AddConnectionStateListener;

		/// <summary>
		/// <para>Add a listener to this session.</para>
		/// </summary>
		/// <java-name>
		/// addConnectionStateListener
		/// </java-name>
		public event global::System.EventHandler<CommSession.ConnectionStateEventArgs> ConnectionStateEvent {
			add {
				// The helper reuses the implementor from the weak reference, or creates one
				// through the factory and registers it with AddConnectionStateListener. It then
				// adds the handler. Later subscribers share the one Java listener.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener, global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListenerImplementor> (
						ref weak_implementor_AddConnectionStateListener,
						__CreateIConnectionStateListenerImplementor,
						AddConnectionStateListener,
						__h => __h.Handler += value);
			}
			remove {
				// The helper removes the handler. When __IsEmpty reports no handlers left, it
				// unregisters the implementor through RemoveConnectionStateListener and clears the
				// weak reference, so the next add creates a fresh listener.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListener, global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListenerImplementor> (
						ref weak_implementor_AddConnectionStateListener,
						global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IConnectionStateListenerImplementor.__IsEmpty,
						__v => RemoveConnectionStateListener (__v),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// This factory passes the session as sender. Each implementor is therefore tied to the
		/// session whose event created it.
		/// </summary>
		CommSession.IConnectionStateListenerImplementor __CreateIConnectionStateListenerImplementor ()
		{
			return new CommSession.IConnectionStateListenerImplementor (this);
		}

		/// <summary>
		/// The Register attribute names IMessageListenerInvoker as the class used when a Java
		/// MessageListener object must be seen as this interface.
		/// </summary>
		[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/CommSession$MessageListener", "", "Com.Fenvivia.Galvonia.Communicationservices.CommSession/IMessageListenerInvoker")]
		public interface IMessageListener : global::Android.Runtime.IJavaObject, IDisposable, global::Java.Interop.IJavaPeerable
		{

			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices']/class[@name='CommSession.MessageListener']/method[@name='onMessageReceived' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.Message']]"
			[Register ("onMessageReceived", "(Lcom/fenvivia/galvonia/communicationservices/Message;)V", "GetOnMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_Handler:Com.Fenvivia.Galvonia.Communicationservices.CommSession/IMessageListenerInvoker, OCSBinding")]
			void OnMessageReceived (global::Com.Fenvivia.Galvonia.Communicationservices.Message p0);

		}

		/// <summary>
		/// Wraps a Java object that implements MessageListener. It works the same way as the
		/// connection-state invoker, with a per-instance class reference and a cached method ID.
		/// </summary>
		[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/CommSession$MessageListener", DoNotGenerateAcw=true)]
		internal class IMessageListenerInvoker : global::Java.Lang.Object, IMessageListener {

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/CommSession$MessageListener", typeof (IMessageListenerInvoker));

			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IMessageListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects a handle whose object is not a MessageListener before the base constructor
			/// runs, and reports the object's actual Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.fenvivia.galvonia.communicationservices.CommSession.MessageListener"));
				return handle;
			}

			/// <summary>
			/// Releases the global class reference once and zeroes it, so disposing twice is
			/// harmless. Then base cleanup runs.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// The class reference is made global because the method-ID lookup in OnMessageReceived
			/// can happen long after this constructor's JNI frame ends.
			/// </summary>
			public IMessageListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr cls = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (cls);
				JNIEnv.DeleteLocalRef (cls);
			}


			static Delegate cb_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_;
			#pragma warning disable 0169
			static Delegate GetOnMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_Handler ()
			{
				if (cb_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ == null)
					cb_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_);
				return cb_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_;
			}

			/// <summary>
			/// Java calls this when a managed implementation of MessageListener receives a message.
			/// It wraps the message without taking ownership and dispatches through the interface.
			/// </summary>
			static void n_OnMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Fenvivia.Galvonia.Communicationservices.Message p0 = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Message> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnMessageReceived (p0);
			}
			#pragma warning restore 0169

			IntPtr id_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_;
			/// <summary>
			/// Looks up onMessageReceived on the first call only, then invokes it directly on the
			/// wrapped Java object. A null message is passed as a null reference.
			/// </summary>
			public unsafe void OnMessageReceived (global::Com.Fenvivia.Galvonia.Communicationservices.Message p0)
			{
				if (id_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ == IntPtr.Zero)
					id_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ = JNIEnv.GetMethodID (class_ref, "onMessageReceived", "(Lcom/fenvivia/galvonia/communicationservices/Message;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JNIEnv.CallVoidMethod  (Handle, id_onMessageReceived_Lcom_fenvivia_galvonia_communicationservices_Message_, __args);
			}

		}

		/// <summary>
		/// This carries the received Message to handlers of the Message event. P0 keeps the
		/// callback's parameter name.
		/// </summary>
		public class MessageEventArgs : global::System.EventArgs {

			public MessageEventArgs (global::Com.Fenvivia.Galvonia.Communicationservices.Message p0)
			{
				this.p0 = p0;
			}

			global::Com.Fenvivia.Galvonia.Communicationservices.Message p0;
			public global::Com.Fenvivia.Galvonia.Communicationservices.Message P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// This Java-visible class relays onMessageReceived to the managed Handler delegate. It is
		/// shared by every subscriber of one session's Message event.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/fenvivia/galvonia/communicationservices/CommSession_MessageListenerImplementor")]
		internal sealed class IMessageListenerImplementor : global::Java.Lang.Object, IMessageListener {

			object sender;

			public IMessageListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/fenvivia/galvonia/communicationservices/CommSession_MessageListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			public global::System.EventHandler<CommSession.MessageEventArgs> Handler;

			/// <summary>
			/// The delegate is read once into a local before the call. If no handlers remain, an
			/// arriving message is dropped without error.
			/// </summary>
			public void OnMessageReceived (global::Com.Fenvivia.Galvonia.Communicationservices.Message p0)
			{
				var __h = Handler;
				if (__h != null)
					__h (sender, new MessageEventArgs (p0));
			}

			/// <summary>
			/// The Message remove accessor uses this to decide when to clear the session's
			/// listener.
			/// </summary>
			internal static bool __IsEmpty (IMessageListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		/// <summary>
		/// This weak reference to the message implementor works like the connection-state one, but
		/// registration goes through the single-slot setter SetMessageListener.
		/// </summary>
		WeakReference weak_implementor_SetMessageListener;

		/// <summary>
		/// <para>Set the object who will be notified of message arrival.</para>
		/// </summary>
		/// <java-name>
		/// setMessageListener
		/// </java-name>
		public event global::System.EventHandler<CommSession.MessageEventArgs> Message {
			add {
				// The first subscriber causes an implementor to be created and installed with
				// SetMessageListener. Later subscribers only add to its Handler, while the
				// implementor is still alive in the weak reference.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener, global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListenerImplementor> (
						ref weak_implementor_SetMessageListener,
						__CreateIMessageListenerImplementor,
						SetMessageListener,
						__h => __h.Handler += value);
			}
			remove {
				// Once no handlers are left, the listener is cleared by passing null to
				// SetMessageListener, not by removing a specific object. Any other listener set
				// directly on the session is cleared along with it.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListener, global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListenerImplementor> (
						ref weak_implementor_SetMessageListener,
						global::Com.Fenvivia.Galvonia.Communicationservices.CommSession.IMessageListenerImplementor.__IsEmpty,
						__v => SetMessageListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// This factory creates the message implementor with this session as sender, so handlers
		/// receive the session that raised the event.
		/// </summary>
		CommSession.IMessageListenerImplementor __CreateIMessageListenerImplementor ()
		{
			return new CommSession.IMessageListenerImplementor (this);
		}
	}
}

#pragma warning restore 1591
