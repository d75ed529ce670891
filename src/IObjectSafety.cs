/*
 * Declares the COM object-safety interface, through which a host asks a control whether it can be
 * scripted or given data by untrusted callers.
 */
using System;
using System.Runtime.InteropServices;

namespace Charthostbase
{
	/// <summary>
	/// With IUnknown layout, vtable slots follow declaration order, so the two methods must keep
	/// this order.
	/// </summary>
	[ComImportAttribute()]
	[GuidAttribute("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IObjectSafety
	{
		/// <summary>
		/// PreserveSig returns the HRESULT as an int instead of throwing on failure.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		int GetInterfaceSafetyOptions(ref System.Guid riid, 
			out int pdwSupportedOptions, 
			out int pdwEnabledOptions);

		/// <summary>
		/// Only bits set in the mask change; the enabled argument gives their new values.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		int SetInterfaceSafetyOptions(ref System.Guid riid, 
			int dwOptionSetMask, 
			int dwEnabledOptions);
	}
}
