/*
 * Holds a COM-visible list of FTP items in an ArrayList. NewItem creates each item and appends it.
 * Item and GetAt read by zero-based index. GetEnumerator carries DispId -4, which COM clients use
 * for For Each loops, and the custom marshaler turns the .NET enumerator into an enum-variant one.
 */
namespace FTP102Lib {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [DefaultMemberAttribute("Item")]
    [GuidAttribute("F2DE2BEE-3D0F-44E1-AD81-C3507D91B505")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public partial class CoFtpItemsClass : IFtpItems, CoFtpItems, System.Collections.IEnumerable {
        
        /// <summary>
        /// Every entry is added through NewItem, so each one is a CoFtpItemClass.
        /// </summary>
        private System.Collections.ArrayList m_items = new System.Collections.ArrayList();
        
        public int Count {
            get { return m_items.Count; }
        }
        
        [DispIdAttribute(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual object Item([In, MarshalAs(UnmanagedType.Struct)] object index) {
            // The variant index is converted with Convert.ToInt32, so a double is rounded to even:
            // 2.5 gives 2 and 3.5 gives 4. An index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException.
            return m_items[Convert.ToInt32(index)];
        }

        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        [DispIdAttribute(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11" +
            "d50a3a")]
        public virtual System.Collections.IEnumerator GetEnumerator() {
            return m_items.GetEnumerator();
        }
        
        [DispIdAttribute(2)]
        public virtual void Clear() {
            m_items.Clear();
        }
        
        [DispIdAttribute(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual FTP102Lib.CoFtpItem NewItem() {
            CoFtpItem item = new CoFtpItemClass();
            // The item is stored before it is returned, so the caller fills in the same object the
            // list holds.
            m_items.Add(item);
            return item;
        }
        
        [DispIdAttribute(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual FTP102Lib.CoFtpItem GetAt([In] short index) {
            // A short index caps reachable positions at 32767, and the cast throws if the entry is
            // not a CoFtpItem.
            return (FTP102Lib.CoFtpItem)m_items[index];
        }
    }
}
