/*
 * Declares COM interop interfaces for polygon, coordinate-system, plane, point and vector objects,
 * plus a polygon-validity enum. Each interface is marked ComImport with a fixed Guid and
 * TypeIdentifier, so it is matched to the COM type by that identity rather than by a class in this
 * assembly. Every member is InternalCall with a DispId, so calls go to the COM object through the
 * runtime, and the dispatch numbers must stay as they are. Object arguments and results are
 * marshalled as COM interfaces.
 */
namespace DSCGEOMCOMLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With TypeIdentifier, any declaration with this Guid in another assembly is treated as the
    /// same type, so the Guid must not change.
    /// </summary>
    [ComImport, Guid("36F7CA87-A51C-418B-87FD-9F4120769627"), TypeIdentifier]
    public interface IAugPolygon3d
    {
        [DispId(4)]
        ePolyValidity Validity { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }
        [DispId(5)]
        double Area { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6c)]
        void Reinitialize([In] bool bChangeVertexAllowed);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6d)]
        void AppendNewVertex([In, MarshalAs(UnmanagedType.Interface)] Point3d newVertex, [In, MarshalAs(UnmanagedType.Interface)] vertexInfo newVertexInfo, [In] bool bCheckValidity);

        /// <summary>
        /// Three inertia values and the gravity point all come back as out parameters; ptGravity
        /// arrives as a marshalled COM interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d)]
        void GetMomentsOfInertia(out double dIxx, out double dIyy, out double dIxy, [MarshalAs(UnmanagedType.Interface)] out Point3d ptGravity);
    }

    [ComImport, Guid("71E3D9ED-E905-4579-B276-4D87F0CB7783"), TypeIdentifier]
    public interface ICS3d
    {
        /// <summary>
        /// The getter and setter share DispId 2, as a COM property get and put pair do under one
        /// dispatch id.
        /// </summary>
        [DispId(2)]
        Vector3d XAxis { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [param: In, MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] set; }
        [DispId(3)]
        Vector3d YAxis { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; [param: In, MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] set; }
        [DispId(4)]
        Vector3d ZAxis { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; [param: In, MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(110)]
        void setFrom([MarshalAs(UnmanagedType.Interface), In] CS3d targetCS);
    }

    [ComImport, TypeIdentifier, Guid("6AEFEBE2-3820-43F2-8CBB-FFB3A7D9EEDC")]
    public interface IPlane
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x67)]
        void CreateFromPointAndNormal([In, MarshalAs(UnmanagedType.Interface)] Point3d inPoint, [In, MarshalAs(UnmanagedType.Interface)] Vector3d inVect);
    }

    [ComImport, TypeIdentifier, Guid("FC9BA9E5-DD40-45B1-8999-CACBF105396D")]
    public interface IPoint3d
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x67)]
        void Create([In] double dfX, [In] double dfY, [In] double dfZ);
    }

    [ComImport, TypeIdentifier, Guid("0F8FE032-A5B4-49D0-A762-97F2F7858F99")]
    public interface IVector3d
    {
        [DispId(4)]
        double Length { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6c)]
        void Create([In] double dfX, [In] double dfY, [In] double dfZ);
        /// <summary>
        /// DispIds here mix hex and decimal: 0x6c is 108, then 110, 0x6f is 111 and 0x70 is 112.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(110)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Vector3d CrossProduct([In, MarshalAs(UnmanagedType.Interface)] Vector3d pV);
        /// <summary>
        /// Multiply, Normalize and Project return nothing, so any effect lands on this vector
        /// object itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6f)]
        void Multiply([In] double dfValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x70)]
        void Normalize();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x71)]
        void Project([In, MarshalAs(UnmanagedType.Interface)] plane projPlane);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x76)]
        void setFrom([In, MarshalAs(UnmanagedType.Interface)] Vector3d targetVect);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(120)]
        bool IsPerpendicularTo([In, MarshalAs(UnmanagedType.Interface)] Vector3d inVect);
    }

    /// <summary>
    /// The enum has no ComImport, so it uses the scope-and-name form of TypeIdentifier for type
    /// equivalence.
    /// </summary>
    [Guid("55D41E2C-9196-4A40-90A9-9D4D94C5C63F"), TypeIdentifier("159AB7E5-5BF2-4E59-933F-0C826B6CBBAE", "DSCGEOMCOMLib.ePolyValidity")]
    public enum ePolyValidity
    {
        /// <summary>
        /// kVUnknown has no explicit value, so it is 0, the value an ePolyValidity field holds by
        /// default.
        /// </summary>
        kVUnknown,
        kVOk = 1,
        kVSelfIntersecting = 2,
        kVLessVertices = 3
    }
}
