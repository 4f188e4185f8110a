using System;

using Valrotia;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Schema.Binary;

namespace Plugin_OPCUA
{
    /// <summary>
    /// データポイント (callback)
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("NodeId = {NodeId}, BuiltInType = {BuiltInType}, ValueRank = {ValueRank}")]
    public class ClientPoint : DataPoint
    {
        /// <summary>
        /// このデータポイントに対応するNodeId
        /// </summary>
        public ExpandedNodeId NodeId { get; set; }

        public NodeState Node { get; set; }

        public ReferenceDescription ReferenceDescription { get; set; }

        /// <summary>
        /// データポイントのネイティブ型
        /// </summary>
        public Type NativeType { get; set; }

        /// <summary>
        /// DataTypeId
        /// </summary>
        public NodeId DataTypeId { get; set; }

        /// <summary>
        /// OPC UA Server のChannelフォルダ内Tagと対応付けられるハンドル
        /// </summary>
        public uint ClientHandle { get; set; }

        /// <summary>
        /// AccessLevel
        /// </summary>
        public byte AccessLevels { get; set; }

        /// <summary>
        /// BuiltInType
        /// </summary>
        public BuiltInType BuiltInType { get; set; }

        /// <summary>
        /// BuiltInType の配列バージョン
        /// </summary>
        public BuiltInType BuiltInTypeMap { get; set; }

        /// <summary>
        /// DataValueのValueRank
        /// </summary>
        public int ValueRank { get; set; }

        /// <summary>
        /// DataValueのValueが行列の場合の値
        /// </summary>
        public Matrix Matrix { get; set; }

        /// <summary>
        /// DataValueのValueが構造体の場合の値
        /// </summary>
        public ExtensionObject ExtensionObject { get; set; }

        /// <summary>
        /// DataValueのValueが構造体の場合のスキーマ
        /// </summary>
        public TypeDescription TypeDescription { get; set; }

        /// <summary>
        /// 分割型のデータを展開する。
        /// </summary>
        public DataPointExpander Expander { get; set; }

        /// <summary>
        /// 分割型の場合に、それが構造体内のフィールドかどうかを示す。
        /// </summary>
        public bool IsStructureField { get; set; }
    }
}
