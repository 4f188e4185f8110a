/*
 * Serialises a condition and its states into the parenthesised condition text AeConditionProcessor
 * writes to Config.Conditions, running each state's Description and Definition scripts through the
 * processor with the given binding.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
namespace Plugin_Notification.Processors
{
    public class ProcessorConditionDefinition : ConditionDefinition
    {
        public IList<ActionState> States { get; set; }

        public ProcessorConditionDefinition() : base()
        {
            States = new List<ActionState>();
        }

        public string ToString(AeConditionProcessor processor, ActionBinding actionBinding)
        {
            StringBuilder stream = new StringBuilder();
            // Layout is condition, area paths, source, category and condition name, an empty list,
            // then one (name description definition severity) list per state; no states give ()).
            var areaPath = SourceDefinition.AreaPathToString(AreaPaths);
            stream.Append("(condition " + areaPath + " " + Processor.Escaped(SourceName, "") + " " + Processor.Escaped(CategoryName, "") + " " +
                    Processor.Escaped(ConditionName, "") + "");
            stream.Append(" () (");
            foreach (var state in States)
            {
                var description = processor.RunConditionExpression(actionBinding, state, "Description") as string;
                var definition = processor.RunConditionExpression(actionBinding, state, "Definition") as string;
                // A null raw severity converts to 0, and null texts fall back to empty through
                // Escaped.
                var severity = Convert.ToInt32(state.Properties[Constants.Severity]?.RawValue);
                stream.Append($" ({Processor.Escaped(state.Name, "")} {Processor.Escaped(description, "")} {Processor.Escaped(definition, "")} {severity})");
            }
            stream.Append("))");
            return stream.ToString();

        }
    }
}
