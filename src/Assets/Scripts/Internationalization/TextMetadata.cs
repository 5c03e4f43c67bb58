/*
 * Reads chapter and actor pairs, one per line, from /text/metadata.txt on the file system, or
 * returns an empty array if that file is absent. The language argument does not change the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TextMetadata
{
    public class PhraseMetadata
    {
        public int mChapter;
        public string mActor;

        public PhraseMetadata(int chapter, string actor)
        {
            mActor = actor;
            mChapter = chapter;
        }
    }

    public string mPath = "/text/";

    public TextMetadata(string language)
    {
        mPath += "metadata.txt";
    }

    public PhraseMetadata[] ReadAll()
    {
        if (!File.Exists(mPath))
            return new PhraseMetadata[0];

        string[] allLines = File.ReadAllLines(mPath);
        List<PhraseMetadata> metadataList = new List<PhraseMetadata>();

        foreach (string line in allLines)
        {
            // Each line needs an integer, a space and an actor, or parsing throws.
            string[] data = line.Split(' ');
            metadataList.Add(new PhraseMetadata(int.Parse(data[0]), data[1]));
        }

        return metadataList.ToArray();
    }
}
