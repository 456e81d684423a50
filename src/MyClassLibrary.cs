namespace MyClassLibrary
{
    /// <summary>
    /// The page creates one of each of these and calls nothing on them.
    /// </summary>
    public class clsGeneralInformation
    {
    }

    public class Commom
    {
    }
}
