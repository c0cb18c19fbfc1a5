/*
 * Generic command outcome: a success flag, an optional message and a list of error texts.
 */
using System.Collections.Generic;

namespace IxreTec.Client.Models.Base
{
    public class BaseCommandResponse
    {
        public bool IsSuccess { get; set; }
        public string? Message { get; set; }
        public IEnumerable<string?> Errors { get; set; }
    }
}
