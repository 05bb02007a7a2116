/*
 * Describes one managed child process: its ID, current PID, host command, directory, file name and
 * extra arguments. ProcessManager uses these to start, restart and find the process.
 */
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Contracts.UserProcess
{
    public class ProcessManagerContext
    {
        /// <summary>
        /// 内部标识
        /// </summary>
        public string? Id { get; set; }

        public int ProcessId { get; set; }
        /// <summary>
        /// 运行核心
        /// </summary>
        public string? Command { get; set; }
        /// <summary>
        /// 部署路径
        /// </summary>
        public string? ProcessDirectory { get; set; }
        /// <summary>
        /// 内核名称
        /// </summary>
        public string? ProcessName { get; set; }
        /// <summary>
        /// 启动参数
        /// </summary>
        public string? ProcessArguments { get; set; }

        /// <summary>
        /// 解析参数字符串为字典
        /// </summary>
        public Dictionary<string, string> ParseParameters()
        {
            var result = new Dictionary<string, string>();
            // Splits on single spaces, so a quoted value that contains spaces is cut into separate
            // tokens.
            var tokens = (ProcessArguments ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < tokens.Length; i++)
            {
                // A token becomes a key only if it starts with "--" and has a following token.
                // That next token is taken as the value even if it also starts with "--". Example:
                // "--port 9000 -v --name k1" gives {"--port": "9000", "--name": "k1"}; "-v" is
                // skipped. A repeated key keeps its last value.
                if (tokens[i].StartsWith("--") && i + 1 < tokens.Length)
                {
                    result[tokens[i]] = tokens[i + 1];
                    i++; // Skip the value
                }
            }
            return result;
        }
    }
}
