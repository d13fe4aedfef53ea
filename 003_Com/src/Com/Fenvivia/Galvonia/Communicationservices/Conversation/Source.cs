/*
 * Exposes a Java class and its nested callback interface to .NET, so that C# can call the Java
 * methods and Java can call back into C#. Calls from C# go through the static _members table,
 * which finds each Java method by a "name.signature" string and invokes it on the peer's handle.
 * Calls from Java arrive at static n_* functions. The Get*Handler methods named in the Register
 * attributes create delegates for those functions once and cache them. Each n_* function wraps the
 * raw handles as managed objects and forwards the call to the virtual member.
 * IResponseHandlerInvoker wraps a Java object that implements the callback interface, so C# can
 * call it like any IResponseHandler.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

// Metadata.xml XPath class reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices.conversation']/class[@name='OutgoingRequest']"
namespace Com.Fenvivia.Galvonia.Communicationservices.Conversation
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices.conversation']/class[@name='OutgoingRequest']"
	[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest", DoNotGenerateAcw=true)]
	public class OutgoingRequest : global::Java.Lang.Object
	{
		// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices.conversation']/class[@name='OutgoingRequest']/interface[@name='ResponseHandler']"
		[Register ("com/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest$ResponseHandler", "", "Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest/IResponseHandlerInvoker")]
		public interface IResponseHandler : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
		{
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices.conversation']/class[@name='OutgoingRequest']/interface[@name='ResponseHandler']/method[@name='onResponseReceived' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.Message']]"
			[Register ("onResponseReceived", "(Lcom/fenvivia/galvonia/communicationservices/Message;)V", "GetOnResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_Handler:Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest/IResponseHandlerInvoker, OCSBinding")]
			void OnResponseReceived (global::Com.Fenvivia.Galvonia.Communicationservices.Message p0);
		}

		/// <summary>
		/// Wraps a Java object implementing the callback interface when it is handed to C#. It
		/// keeps a global reference to that object's runtime class and calls the Java method
		/// through it.
		/// </summary>
		[global::Android.Runtime.Register ("com/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest$ResponseHandler", DoNotGenerateAcw=true)]
		internal class IResponseHandlerInvoker : global::Java.Lang.Object, IResponseHandler {

			static IntPtr java_class_ref {
				// The interface's own Java class, taken from _members; Validate checks incoming
				// handles against it.
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
			/// <summary>
			/// Global reference to the wrapped object's concrete Java class, created in the
			/// constructor and released in Dispose. It is also where method IDs are looked up.
			/// </summary>
			IntPtr class_ref;

			public static IResponseHandler GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IResponseHandler> (handle, transfer);
			}

			static IntPtr Validate (IntPtr handle)
			{
				// Runs inside the base-constructor argument, so a handle whose object does not
				// implement the interface is rejected before any peer is set up.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.fenvivia.galvonia.communicationservices.conversation.OutgoingRequest.ResponseHandler"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// Deleting only a nonzero reference and then zeroing the field makes a repeated
				// Dispose leave this reference alone.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IResponseHandlerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// Handle is already set by the base constructor here. GetObjectClass yields a
				// local reference that is only valid in the current JNI frame, so it is promoted
				// to a global one and the local one is freed at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest$ResponseHandler", typeof (IResponseHandlerInvoker));

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				// Reports the concrete class held in class_ref, not the interface class.
				get { return class_ref; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			static Delegate cb_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_;
			#pragma warning disable 0169
			static Delegate GetOnResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_Handler ()
			{
				// The delegate is built on first request and kept in a static field, so later
				// requests get the same instance and it stays reachable while native code may call
				// it.
				if (cb_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ == null)
					cb_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_);
				return cb_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_;
			}

			static void n_OnResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				// DoNotTransfer is used because both handles belong to the calling JNI frame, so
				// the wrappers must not take ownership of or free them.
				global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest.IResponseHandler __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest.IResponseHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Fenvivia.Galvonia.Communicationservices.Message p0 = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Message> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnResponseReceived (p0);
			}
#pragma warning restore 0169

			IntPtr id_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_;
			public unsafe void OnResponseReceived (global::Com.Fenvivia.Galvonia.Communicationservices.Message p0)
			{
				// A zero field means the method ID has not been looked up yet. It is resolved once
				// per wrapper on class_ref and reused after that.
				if (id_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ == IntPtr.Zero)
					id_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_ = JNIEnv.GetMethodID (class_ref, "onResponseReceived", "(Lcom/fenvivia/galvonia/communicationservices/Message;)V");
				JValue* __args = stackalloc JValue [1];
				// A null message is passed as a zero handle, which Java receives as null.
				__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
				JNIEnv.CallVoidMethod (Handle, id_onResponseReceived_Lcom_fenvivia_galvonia_communicationservices_Message_, __args);
			}

		}

		static Delegate cb_getMessage;
		#pragma warning disable 0169
		static Delegate GetGetMessageHandler ()
		{
			if (cb_getMessage == null)
				cb_getMessage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMessage);
			return cb_getMessage;
		}

		static IntPtr n_GetMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed result into a new local reference, which is handed back to Java
			// as the return value.
			return JNIEnv.ToLocalJniHandle (__this.Message);
		}
#pragma warning restore 0169

		static Delegate cb_send_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_;
		#pragma warning disable 0169
		static Delegate GetSend_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_Handler ()
		{
			if (cb_send_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_ == null)
				cb_send_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Send_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_);
			return cb_send_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_;
		}

		static void n_Send_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_responseHandler)
		{
			global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest __this = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest.IResponseHandler responseHandler = global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest.IResponseHandler> (native_responseHandler, JniHandleOwnership.DoNotTransfer);
			__this.Send (responseHandler);
		}
#pragma warning restore 0169

		/// <summary>
		/// JNI handle of this class's Java type, read from the shared _members table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when wrapping an existing Java object. transfer tells whether the new wrapper takes
		/// over the given reference or leaves it with the caller.
		/// </summary>
		protected OutgoingRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices.conversation']/class[@name='OutgoingRequest']/method[@name='getMessage' and count(parameter)=0]"
		public virtual unsafe global::Com.Fenvivia.Galvonia.Communicationservices.Message Message {
			[Register ("getMessage", "()Lcom/fenvivia/galvonia/communicationservices/Message;", "GetGetMessageHandler")]
			get {
				// The Java call returns a local reference. TransferLocalRef gives that reference
				// to the resulting wrapper, which then owns and releases it.
				return global::Java.Lang.Object.GetObject<global::Com.Fenvivia.Galvonia.Communicationservices.Message> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getMessage.()Lcom/fenvivia/galvonia/communicationservices/Message;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenvivia.galvonia.communicationservices.conversation']/class[@name='OutgoingRequest']/method[@name='send' and count(parameter)=1 and parameter[1][@type='com.fenvivia.galvonia.communicationservices.conversation.OutgoingRequest.ResponseHandler']]"
		[Register ("send", "(Lcom/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest$ResponseHandler;)V", "GetSend_Lcom_fenvivia_galvonia_communicationservices_conversation_OutgoingRequest_ResponseHandler_Handler")]
		public virtual unsafe void Send (global::Com.Fenvivia.Galvonia.Communicationservices.Conversation.OutgoingRequest.IResponseHandler responseHandler)
		{
			// The handler's handle is read and passed as the only argument. A null handler becomes
			// a zero handle, which is null on the Java side.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((responseHandler == null) ? IntPtr.Zero : ((global::Java.Lang.Object) responseHandler).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("send.(Lcom/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest$ResponseHandler;)V", this, __args);
			} finally {
				// Keeps the managed handler reachable until the Java call has returned, so its
				// handle is not released mid-call. It sits in finally so this holds even if the
				// call throws.
				GC.KeepAlive (responseHandler);
			}
		}

		/// <summary>
		/// Member table shared by every instance, keyed by the Java class name. The property
		/// getters and method calls above all resolve their Java methods through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenvivia/galvonia/communicationservices/conversation/OutgoingRequest", typeof (OutgoingRequest));
	}
}
