/*
 * Declares two interfaces: a public one that loads from a string and lists members, and an
 * internal one that gets and sets members by name or index.
 */
using System.Dynamic;
using System.Collections.Generic;
using System;

namespace CyneRex.JXParser
{
public interface IJXDynamic
{
	Dictionary<string, string> GetAllMembersList();
    void FromString(string source);
	List<string> GetMembersList();
}

internal interface IJXDynamicMemebers
{
    object GetMember(string name);
    object GetIndex(object index);
    void SetMember(string name, object value);
    void SetIndex(object index, object value);
}
}
