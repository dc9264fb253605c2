/*
 * Plain property classes describing a dated list of files, each paired with a version number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class FileUpdateData
{
    public string date { get; set; }
    public List<FileUpdate> filelist { get; set; }
}

public class FileUpdate
{
    public string file { get; set; }
    public int version { get; set; }
}
