/*
 * Defines a dictionary from string keys to arbitrary objects, with nothing added to Dictionary.
 */
using System.Collections.Generic;

namespace JALREVIO.Client.Repository
{
    public class LocalRepo : Dictionary<string, object> { }
}
