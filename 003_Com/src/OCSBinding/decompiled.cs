/*
 * Declares a class with one public string field, plus native callback delegate types. Each
 * delegate takes the JNI environment and a handle, then zero to two arguments; OutgoingRequest
 * casts its handlers to _JniMarshal_PPL_V and _JniMarshal_PP_L.
 */
using System;

namespace OCSBinding
{
	public class DirtyWorkaround
	{
		public string Something;

		public DirtyWorkaround()
		{
		}
	}
}

internal delegate void _JniMarshal_PPF_V(IntPtr jnienv, IntPtr klass, float p0);
internal delegate void _JniMarshal_PPLI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);
internal delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate IntPtr _JniMarshal_PPL_L(IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
internal delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);
