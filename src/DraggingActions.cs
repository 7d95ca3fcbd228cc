/// <summary>
/// Plain holders for a payment-order reply, holding the status fields and the signed order fields
/// that JsonToObject fills from the server's JSON.
/// </summary>
public class TResult
{
    public string result;
    public string code;
    public string msg;
    public TResultData datas;
}

public class TResultData
{
    public string appid;
    public string partnerid;
    public string prepayid;
    
    public string package;

    public string noncestr;

    public string timestamp;

    public string sign;
}
