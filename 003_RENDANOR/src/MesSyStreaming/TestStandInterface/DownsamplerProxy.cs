/*
 * Wraps a file writer with optional downsampling. Opening and closing files pass straight through,
 * while each written message is first routed by its type. Analog device messages are always turned
 * into a waveform container for the subscribed channels and then downsampled if analog
 * downsampling is on. CAN waveform containers are downsampled only when CAN downsampling is on,
 * and any other message is forwarded unchanged. Each group name is passed to the downsampler as
 * its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace MesSyStreaming.TestStandInterface
{
    public class DownsamplerProxy : IFileTypeStrategy
    {
        public enum DownsamplingMode
        {
            off,
            downsamplingFactor,
            downsamplingInterval            
        }

        public class InitProperties
        {
            /// <summary>
            /// How each Value field is used depends on its mode: a factor for downsamplingFactor,
            /// milliseconds for downsamplingInterval, and nothing for off.
            /// </summary>
            public readonly DownsamplingMode canDownsampling_mode;
            public readonly int canDownsampling_Value;
            public readonly DownsamplingMode analogDownsampling_mode;
            public readonly int analogDownsampling_Value;

            public InitProperties(DownsamplingMode canDownsampling_mode, int canDownsampling_Value, DownsamplingMode analogDownsampling_mode, int analogDownsampling_Value)
            {
                this.canDownsampling_mode = canDownsampling_mode;
                this.canDownsampling_Value = canDownsampling_Value;
                this.analogDownsampling_mode = analogDownsampling_mode;
                this.analogDownsampling_Value = analogDownsampling_Value;
            }

        }

        readonly IFileTypeStrategy fileWritter;
        readonly IDownsampler canDownsampler;
        readonly IDownsampler analogDownsampler;
        readonly AnalogChannelSubscription subscription;

        public DownsamplerProxy(InitProperties init, IFileTypeStrategy fileWritter, AnalogChannelSubscription subscription)
        {
            this.canDownsampler = GetDownsampler(init.canDownsampling_mode, init.canDownsampling_Value);
            this.analogDownsampler = GetDownsampler(init.analogDownsampling_mode, init.analogDownsampling_Value);

            this.fileWritter = fileWritter;
            this.subscription = subscription;
        }

        /// <summary>
        /// Mode off, or any other value, yields null, which IsOff treats as no downsampling.
        /// </summary>
        IDownsampler GetDownsampler(DownsamplingMode Mode, int DownsamplingValue)
        {
            if (Mode == DownsamplingMode.downsamplingFactor)
                return new InterleavingDownsampler(DownsamplingValue);
            if (Mode == DownsamplingMode.downsamplingInterval)
                return new TimeBasedDownsampler(DownsamplingValue);

            return null;
        }

        #region IFileTypStrategy
        public void CloseFile()
        {
            fileWritter.CloseFile();
        }

        public void NewFile()
        {
            fileWritter.NewFile();
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            // If downsampling empties every group, the writer receives null.
            fileWritter.WriteToFile(Downsample(Message));
        }
        #endregion


        /// <summary>
        /// Forwards the message. Does add downsampling if orginal message was a
        /// TdmsWaveformsContainer or AnalogDeviceMessage and not empty
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public EventAggregatorMessage Downsample(EventAggregatorMessage message)
        {
            // Analog messages are converted even when analog downsampling is off, so the writer
            // always gets a container for them.
            if (message is AnalogDeviceMessage<short> analogDeviceMessage)
            {
                var data = CastToContainer(analogDeviceMessage, subscription);
                return analogDownsampler.IsNotOff() ? DownsampleMessage(analogDownsampler, data) : data;
            }


            if (message is TdmsWaveformsContainer<double> tdmsMessage)
            {
                if (canDownsampler.IsNotOff())
                    return DownsampleMessage(canDownsampler, tdmsMessage);
            }
                

            return message;
        }

        /// <summary>
        /// Builds a new container with the same publication details. Groups whose timing or data
        /// channels end up empty are dropped, and an entirely empty result becomes null.
        /// </summary>
        EventAggregatorMessage DownsampleMessage<T>(IDownsampler downsampler, TdmsWaveformsContainer<T> container)
        {
            var downsampledResult = new TdmsWaveformsContainer<T>(container.publicationDetails);
            
            foreach (var groupName in container.GetGroupNames())
            {
                var waves = container.GetAllChannel(groupName);
                var timestampChannel = container.GetTimingChannel(groupName);

                // The downsampler may replace the timing channel and channel list through ref, and
                // the group name keys its state between calls.
                downsampler.Downsample(groupName, ref timestampChannel, ref waves);

                if (ItemsNotEmpty(waves, timestampChannel))
                {
                    downsampledResult.AddTimingChannel(timestampChannel.ChannelGroupName, timestampChannel.ChannelName, timestampChannel.GetData());
                    downsampledResult.AddWaveforms(waves);
                }
            }
                

            return downsampledResult.IsNotEmpty() ? downsampledResult : null;
        }

        bool ItemsNotEmpty<T>(List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> waves, TdmsWaveformsContainer<T>.ChannelWrapper<System.DateTime> times)
        {
            return times.IsNotEmpty() && waves.IsNotEmpty();
        }

        void PlausibilityCheck<T>(List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> waves, TdmsWaveformsContainer<T>.ChannelWrapper<System.DateTime> times)
        {
            var length_timesToDownsample = times.Data.Count();
        }
        
        /// <summary>
        /// Channels with no samples in this message are skipped. Each remaining group then gets a
        /// timing channel named #TimingChannel# that holds all of the message's timestamps, one per
        /// sample.
        /// </summary>
        TdmsWaveformsContainer<T> CastToContainer<T>(AnalogDeviceMessage<T> message, AnalogChannelSubscription subscription)
        {
            var data = new TdmsWaveformsContainer<T>(message.publicationDetails);
            foreach (var channel in subscription.subscribedChannel)
            {
                var waveform = message.GetChannelData(channel);

                if (waveform.Count() != 0)
                {
                    // Waveforms are declared to the file as Double, although the samples stay of
                    // type T.
                    data.AddWaveform(channel.FileDestination.GroupName, channel.FileDestination.ChannelName, waveform, TdmsSupportedDataTypes.Double);
                }
            }

            foreach (var group in data.GetGroupNames() )
            {
                data.AddTimingChannel(group, "#TimingChannel#", message.Timestamps.ToArray());
            }
            return data;
        }
    }
}
