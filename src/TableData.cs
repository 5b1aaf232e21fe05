/*
 * Holds one table's key field, metadata type and XML document, with its metadata entries stored
 * both by key and in a plain list.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class TableData
{
    public FieldInfo Keyfield;
    public System.Type MetadataType;
    public XmlDocument Doc;
    public Dictionary<object, Metadata.Metadata> metadatas = new Dictionary<object, Metadata.Metadata>();
    public ArrayList metadatasToArray = new ArrayList();


    /// <summary>
    /// Empties both metadata collections together.
    /// </summary>
    public void Clear()
    {
        metadatas.Clear();
        metadatasToArray.Clear();
    }
}
