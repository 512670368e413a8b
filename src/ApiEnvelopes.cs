using System;

// api*/RD* pairs for the remaining calls, in the form of apiResponse.cs: the api* class holds
// the "result" envelope, the RD* class closes ResponseDefault over the payload.

[Serializable]
public class apiLogin
{
    public RDLogin result;
}

[Serializable]
public class RDLogin : ResponseDefault<Login> { }

[Serializable]
public class apiServerIndex
{
    public RDServerIndex result;
}

[Serializable]
public class RDServerIndex : ResponseDefault<Server_Index> { }

[Serializable]
public class apiServerSelect
{
    public RDServerSelect result;
}

[Serializable]
public class RDServerSelect : ResponseDefault<Server_Select> { }

[Serializable]
public class apiHomeIndex
{
    public RDHomeIndex result;
}

[Serializable]
public class RDHomeIndex : ResponseDefault<Home_Index> { }

[Serializable]
public class apiDataLoginSNS
{
    public RDDataLoginSNS result;
}

[Serializable]
public class RDDataLoginSNS : ResponseDefault<Data_LoginSNS> { }
