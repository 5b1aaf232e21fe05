/*
 * Pairs each schema record with a data object built from it and keeps the pairs in a sorted list
 * keyed by TKey. Add builds the TData, initializes it from the schema, then inserts the pair.
 * SchemaDataMatch can later re-initialize the same data object from a new schema, or refresh it in
 * place.
 */
using Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class SchemaDataList<TKey, TSchema, TData> : Util.SortedList<TKey, SchemaDataMatch<TSchema, TData>>
    where TKey : new()
    where TData : Data.Data
{
    public SchemaDataList()
    {

    }

    public SchemaDataMatch<TSchema, TData> Add(TKey uid, TSchema schemaData)
    {
        SchemaDataMatch<TSchema, TData> schemaDataMatch = new SchemaDataMatch<TSchema, TData>();

        schemaDataMatch.SchemaData = schemaData;
        // Activator.CreateInstance needs TData to have a public parameterless constructor. Init
        // runs before the pair is inserted, so an Init that throws leaves the list unchanged.
        schemaDataMatch.Data = Activator.CreateInstance(typeof(TData)) as TData;
        schemaDataMatch.Data.Init(schemaData);

        Add(uid, schemaDataMatch);

        return schemaDataMatch;
    }
}

public class SchemaDataMatch<TSchema, TData> where TData : Data.Data
{
    public TData Data;
    public TSchema SchemaData;

    public SchemaDataMatch()
    {

    }

    public void Refresh(TSchema schemaData)
    {
        SchemaData = schemaData;
        Data.Init(schemaData);
    }

    public void Refresh()
    {
        Data.Refresh();
    }
}
