/*
 * Declares pairs of classes for reading union-related responses. Each outer class exposes a single
 * result field, and its type closes ResponseDefault over one union payload type, so the response
 * envelope carries a typed body. The pairs are independent and share no state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#region Union_OfficerRequestList

[Serializable]
public class apiUnionOfficerRequestList
{
    public RDUnionOfficerRequestList result;
}

/// <summary>
/// The empty subclass fixes the generic argument, giving the result field a concrete, non-generic
/// type.
/// </summary>
[Serializable]
public class RDUnionOfficerRequestList : ResponseDefault<Union_OfficerRequestList>{}

#endregion


#region Union_ServantRequestList

[Serializable]
public class apiUnionServantRequestList
{
    public RDUnionServantRequestList result;
}

[Serializable]
public class RDUnionServantRequestList : ResponseDefault<Union_ServantRequestList>{}

#endregion


#region Union_Create

[Serializable]
public class apiUnionCreate
{
    public RDUnionCreate result;
}

[Serializable]
public class RDUnionCreate : ResponseDefault<Union_Create>{}

#endregion


#region Union_ServantRequest

[Serializable]
public class apiUnionServantRequest
{
    public RDUnionServantRequest result;
}

[Serializable]
public class RDUnionServantRequest : ResponseDefault<Union_ServantRequest>{}

#endregion


#region Union_OfficerRequest

[Serializable]
public class apiUnionOfficerRequest 
{
    public RDUnionOfficerRequest result;
}

[Serializable]
public class RDUnionOfficerRequest : ResponseDefault<Union_OfficerRequest>{}

#endregion


#region Union_OfficerAgree

public class apiUnionOfficerAgree
{
    public RDUnionOfficerAgree result;
}

[Serializable]
public class RDUnionOfficerAgree : ResponseDefault<Union_OfficerAgree>{}

#endregion


#region Union_OfficerCancel

public class apiUnionOfficerCancel
{
    public RDUnionOfficerCancel result;
}

[Serializable]
public class RDUnionOfficerCancel : ResponseDefault<Union_OfficerCancel>{}

#endregion


#region Union_ServantAgree

/// <summary>
/// Like the other outer classes, this one holds only the result field.
/// </summary>
public class apiUnionServantAgree
{
    public RDUnionServantAgree result;
}
#endregion
