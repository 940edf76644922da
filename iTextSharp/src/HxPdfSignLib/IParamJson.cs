namespace HxPdfSignLib
{
    /// <summary>
    /// A message that fills itself from JSON: 0 when filled, -1 on any failure.
    /// </summary>
    public interface IParamOutJson
    {
        int FromJsonString(string json);
    }

    /// <summary>
    /// A message that writes itself as JSON.
    /// </summary>
    public interface IParamInJson
    {
        string ToJsonString();
    }
}
