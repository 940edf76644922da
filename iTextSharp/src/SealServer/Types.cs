namespace SealServer
{
    // Used only as field and list types of the messages in Wire.cs; no member of them is read.
    public class Seals { }

    public class Qrinfo { }

    public class CertObject { }

    public class Status { }

    public class data { }
}
