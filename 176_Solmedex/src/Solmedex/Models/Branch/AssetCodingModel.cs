/*
 * Two containers that each hold a pair of lists of QuameTia types; each constructor starts every
 * list empty, so a new instance can be read or appended to without null checks.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class AssetCodingModel
    {
        public AssetCodingModel()
        {
            StuffList = new List<Str_Stuff>();
            PropertyList = new List<Ast_Properties>();
        }

        public List<Str_Stuff> StuffList { get; set; }
        public List<Ast_Properties> PropertyList { get; set; }
    }

    public class AssetCodingDataModel
    {
        public AssetCodingDataModel()
        {
            AssetCodingList = new List<Ast_AssetCoding>();
            NewCodeList = new List<Ast_AssetCoding>();
        }

        public List<Ast_AssetCoding> AssetCodingList { get; set; }
        public List<Ast_AssetCoding> NewCodeList { get; set; }
    }
}
