using System;
using System.Threading;
using Xunit;

// The tests share the program's settings file and its static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void ProgramOpensTheMainWindowAndClosesWithExitCodeZero()
    {
        // The marker asks for an elevated start; as root the process is elevated already, so the
        // program does not relaunch itself and opens its own window.
        Assert.Equal(Mono.Unix.Native.Syscall.geteuid() == 0, ArchiveReader.IsAdministrator());
        SearchSettings.HasCache = true;
        int exitCode = -99;
        bool shown = false;
        var thread = new Thread(() =>
        {
            using (new System.Threading.Timer(_ =>
            {
                FormStyler form = FormStyler.Instance;
                if (form != null && form.IsHandleCreated)
                {
                    shown = true;
                    form.BeginInvoke((Action)form.Close);
                }
            }, null, 2000, 500))
            {
                exitCode = Program.Run(new string[0]);
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromMinutes(2)));
        SearchSettings.HasCache = false;
        Assert.True(shown);
        Assert.Equal(0, exitCode);
    }
}
