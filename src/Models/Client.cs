/*
 * A plain pair of client id and name; the class has no modifier, so it is internal to its
 * assembly.
 */
namespace CYDARA.Models
{
    class Client
    {
        public int clientid { get; set; }
        public string clientname { get; set; }
    }
}
