/*
 * Declares a public class in MyLib2018 that has no members.
 */
namespace MyLib2018
{
    public class IotInfo
    {
    }
}
