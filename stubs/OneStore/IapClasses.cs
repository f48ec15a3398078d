// Stand-in for the JSON classes of the OneStore IAP (v16) Unity plugin sample: the shapes of the messages that the
// plugin's Android side sends to OneStoreIAPManager (read with JsonUtility). No store sends any here, so billing
// stays unpaid.
using System;
using System.Collections.Generic;

public class IapResponse
{
    [Serializable]
    public class Response
    {
        public Result result;
    }

    [Serializable]
    public class Result
    {
        public string code;
        public string message;
        public string txid;
        public string receipt;
        public List<Product> product;
    }

    [Serializable]
    public class Product
    {
        public string id;
    }
}

public class IapError
{
    [Serializable]
    public class Error
    {
        public string errorCode;
        public string errorMessage;
    }
}

public class IapVerifyReceipt
{
    [Serializable]
    public class VerifyReceipt
    {
        public int status;
        public List<Product> product;
    }

    [Serializable]
    public class Product
    {
        public string tid;
        public string log_time;
    }
}
