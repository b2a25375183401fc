/*
 * Declares the dual COM collection interface for FTP items, imported and implemented by
 * CoFtpItemsClass. Item is the default member, so COM callers can index the collection directly.
 * GetEnumerator backs For Each loops.
 */
namespace FTP102Lib {
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [GuidAttribute("02B4B6DB-50C5-4377-85D6-81F84A247366")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute((TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable))]
    [DefaultMemberAttribute("Item")]
    public interface IFtpItems : IEnumerable {
        
        /// <summary>
        /// DispId 0 makes this the default member, and the index travels as a variant.
        /// </summary>
        [DispIdAttribute(0)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Item([MarshalAs(UnmanagedType.Struct)] [In] object index);
        
        /// <summary>
        /// DispId -4 is the COM enumerator slot. The restricted flag hides it from scripting
        /// browsers, and the new keyword replaces IEnumerable's declaration so the custom marshaler
        /// applies.
        /// </summary>
        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        [DispIdAttribute(-4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = @"System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Clear();
        
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CoFtpItem NewItem();
        
        /// <summary>
        /// The short index limits reachable positions to 32767.
        /// </summary>
        [DispIdAttribute(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CoFtpItem GetAt([In] short index);
    }
}
