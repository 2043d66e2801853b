/*
 * Flag values that can be combined; e.g. 5 means NOT_WRITE_DEFAULT together with Readable.
 */
using System;

[Flags]
public enum DataMemberSerializationOptions
{
	NOT_WRITE_DEFAULT = 1,
	ALWAYS_WRITE = 2,
	Readable = 4
}
